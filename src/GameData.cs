/*
 * Keeps the player's progress and settings in one binary file under the persistent data path and
 * rebuilds them at startup. Awake loads the file, or creates defaults and writes them, into the
 * shared playerData field. Start passes the saved level and pack to GameManager, adds progress
 * records for any missing packs, and then opens either the tutorial or the menu. Every setter
 * changes playerData and writes the whole object back at once, so the file always matches memory.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine.SceneManagement;
using System.Linq;

public class GameData : MonoBehaviour {

	public static bool gameDataWebJobIsDone;
	public static GameData instance;

	private PlayerDataSC playerData;

	/// <summary>
	/// The first instance survives scene loads and becomes the shared instance, while later copies
	/// destroy their own GameObject.
	/// </summary>
	private void Awake()	
	{
		if (instance == null)
		{
			DontDestroyOnLoad(gameObject);
			instance = this;
		}
		else if (instance != this)
		{
			Destroy(gameObject);
		}

		loadPlayerData ();
	}

	void Start () {
        GameAnalyticsScript.instance.customEvent("loading:loading2started");
        GameManager.instance.setCurrentLevelCode (playerData.currentLevel);
		GameManager.instance.setCurrentPackNumber (playerData.currentPack);

		initializePacksAndLevelsInfo ();
        
		// A first run during the tutorial goes to the tutorial scene, unless the gameplay scene is
		// already active, and skips the menu load below.
		if(GameManager.instance.isTutorialBeingPlayed() && playerData.isFirstTimeRun)
        {
            if (SceneManager.GetActiveScene().buildIndex != Constants.scene_gamePlay)
            {
                SceneManager.LoadScene(Constants.scene_tutorial);
                return;
            }
        }
		StartCoroutine (loadingIE ());
    }

	/// <summary>
	/// Shows the progress bar at 5, waits one second, and then raises the static done flag before
	/// the menu loads.
	/// </summary>
	IEnumerator loadingIE(){
		FindObjectOfType<ProgressbarScript> ().setProgress (5, false);
		yield return new WaitForSeconds (1);
		gameDataWebJobIsDone = true;
		SceneManager.LoadScene (Constants.scene_menu);
	}

	/// <summary>
	/// First throws when no pack has this code, whereas findPack returns null in that case.
	/// </summary>
	public void setPackRewardedTrue(int packCode){
		PackForSaving targetedPack = PlayerData.packsAndLevelsInfo.First (pa => pa.code == packCode);
		targetedPack.rewarded = true;
		savePlayerData ();
	}

	public bool isPackRewardGiven(int packCode){
		PackForSaving targetedPack = PlayerData.packsAndLevelsInfo.First (pa => pa.code == packCode);
		return targetedPack.rewarded;
	}

	public PackForSaving findPack(int packCode){
		return PlayerData.packsAndLevelsInfo.Find (pa => pa.code == packCode);
	}
	public List<PackForSaving> getAllPacks(){
		return PlayerData.packsAndLevelsInfo;
	}

	/// <summary>
	/// Adds only packs whose code is not yet stored, so existing progress is kept. For example, a
	/// new pack with three levels is stored as OPEN, LOCKED, LOCKED. A new pack needs at least one
	/// level, because index 0 is opened.
	/// </summary>
	public void initializePacksAndLevelsInfo(){
		SarenakhGame game = LevelsRepo.instance.currentGame;
		foreach(Pack gamePack in game.packs){
			if (playerData.packsAndLevelsInfo == null) {
				playerData.packsAndLevelsInfo = new List<PackForSaving> ();
			}
			bool isPackInInfo = playerData.packsAndLevelsInfo.Exists (pa => pa.code == gamePack.packCode);
			if (!isPackInInfo)
			{
				PackForSaving p2s = new PackForSaving (gamePack.packCode, gamePack.state);
				foreach (Level l in gamePack.levels) {
					LevelForSaving l2s = new LevelForSaving (l.levelCode, LevelState.LOCKED);
					p2s.levels.Add (l2s);
				}
				p2s.levels [0].state = LevelState.OPEN;

				playerData.packsAndLevelsInfo.Add (p2s);
			}
		}
		savePlayerData ();
	}

	public void addLevelToSaved(int levelCode, int packCode, LevelState state){
		PackForSaving foundPack = playerData.packsAndLevelsInfo.Find (p => p.code == packCode);
		if (foundPack == null) {
			print ("Null Pack to save level");
			return;
		}
		// The level code is used as a list index, so codes must match positions, and an
		// out-of-range code throws rather than reaching the null check.
		LevelForSaving foundLevel = foundPack.levels [levelCode];
		if (foundLevel == null) {
			print ("Null Level to save state");
			return;
		}
		// A SOLVED level never goes back: saving OPEN over a SOLVED level leaves it SOLVED, though
		// the file is still rewritten.
		if (foundLevel.state!=LevelState.SOLVED) {
			foundLevel.state = state;
		}
		savePlayerData ();
	}

	public void addPackToSaved(int packCode, PackState state){
		PackForSaving foundPack = playerData.packsAndLevelsInfo.Find (aa => aa.code == packCode);
		if (foundPack == null) {
			print ("Null Pack to save pack");
			return;
		}
		foundPack.state = state;
		savePlayerData ();
	}

	public void setCurrentLevel(int c){
		playerData.currentLevel = c;
		GameManager.instance.setCurrentLevelCode (c);
		savePlayerData ();
	}

	public void setCurrentPack(int p){
		playerData.currentPack = p;
		GameManager.instance.setCurrentPackNumber (p);
		savePlayerData ();
	}

	public void setIsFirstRun(bool f){
		playerData.isFirstTimeRun = f;
		savePlayerData ();
	}

	public void setMusic(bool m){
		playerData.music = m;
		savePlayerData ();
	}

	public void setSounds(bool s){
		playerData.sounds = s;
		savePlayerData ();
	}

	/// <summary>
	/// Each read reloads the file and replaces playerData. This is lossless only because every
	/// setter saves straight away.
	/// </summary>
	public PlayerDataSC PlayerData {
		get {
			return loadPlayerData ();
		}
	}

	//save 
	private void savePlayerData(){
		BinaryFormatter bf = new BinaryFormatter();
		// File.Create truncates any existing file, so each save replaces the whole record.
		FileStream file = File.Create(Application.persistentDataPath + Path.DirectorySeparatorChar + Constants.playerDataFileName);
		bf.Serialize(file, playerData);
		file.Close();
	}
	//load
	private PlayerDataSC loadPlayerData(){
		if(File.Exists(Application.persistentDataPath + Path.DirectorySeparatorChar + Constants.playerDataFileName)){
			BinaryFormatter bf = new BinaryFormatter();
			// The binder limits deserialization to the progress types listed below.
			bf.Binder = new PlayerDataBinder();
			using (FileStream file = File.Open(Application.persistentDataPath + Path.DirectorySeparatorChar + Constants.playerDataFileName, FileMode.Open)) {
				playerData = (PlayerDataSC)bf.Deserialize(file);
			}
			return playerData;
		}
		else{
			// With no file present, defaults are written at once so later loads find a file.
			playerData = new PlayerDataSC ();
			savePlayerData ();
			return playerData;
		}
	}

	/// <summary>
	/// Only the current level and pack are reset, while pack progress, rewards and audio settings
	/// stay.
	/// </summary>
	public void resetPlayerData(){
		setCurrentLevel (0);
		setCurrentPack (0);
	}
}

[System.Serializable]
public class PlayerDataSC{
	public int currentLevel;
	public int currentPack;
	public bool isFirstTimeRun;
	public bool music;
	public bool sounds;

	//new data
	public List<PackForSaving> packsAndLevelsInfo;

	/// <summary>
	/// New players start at level 0 of pack 0, with first-run, music and sounds all on.
	/// </summary>
	public PlayerDataSC(){
		this.currentLevel = 0;
		this.currentPack = 0;
		this.isFirstTimeRun = true;
		this.packsAndLevelsInfo = new List<PackForSaving>();
		this.music = true;
		this.sounds = true;
	}
}
[System.Serializable]
public class PackForSaving{
	public int code;
	public PackState state;
	public List<LevelForSaving> levels;
	public bool rewarded;

	public PackForSaving(int code, PackState state){
		this.code = code;
		this.state = state;
		this.levels = new List<LevelForSaving> ();
		this.rewarded = false;
	}
}
[System.Serializable]
public class LevelForSaving{
	public int code;
	public LevelState state;

	public LevelForSaving(int code, LevelState state){
		this.code = code;
		this.state = state;
	}
}

/// <summary>
/// Matches types by full name alone and ignores the assembly name. Any type not on the list throws
/// SerializationException, which makes the load fail.
/// </summary>
class PlayerDataBinder : SerializationBinder{
	private static readonly System.Type[] allowedTypes = {
		typeof(PlayerDataSC),
		typeof(PackForSaving),
		typeof(LevelForSaving),
		typeof(PackForSaving[]),
		typeof(LevelForSaving[]),
		typeof(List<PackForSaving>),
		typeof(List<LevelForSaving>),
		typeof(PackState),
		typeof(LevelState)
	};

	public override System.Type BindToType(string assemblyName, string typeName){
		foreach (System.Type t in allowedTypes) {
			if (t.FullName == typeName) {
				return t;
			}
		}
		throw new SerializationException ("Unexpected type in player data: " + typeName);
	}
}

/*
 * A single persistent object holds the game's level packs. Start builds a default game from a
 * bundled JSON resource, then loads the saved game from persistent storage, falling back to the
 * default, and writes the result back to disk. getGame asks a server for a game; on a valid reply
 * it copies that game into currentGame and saves it. Levels whose changeLevel is 1 carry their own
 * data. Every other level is only a levelCode that resolves to a Level in levelsHolder. Saving
 * therefore stores full data only for changed levels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class LevelsRepo : MonoBehaviour

{
    /// <summary>
    /// findLevel searches this holder's allLevels. Unchanged levels in every pack are these same
    /// Level objects, so editing one, such as setting changeLevel, changes it for all packs that
    /// use it.
    /// </summary>
    public LevelsHolder levelsHolder;
    private List<Level> allLevels;
    private List<List<int>> defaultPackAndLevelOrder;
    private List<List<int>> currentPackAndLevelOrder;
    private SarenakhGame fromServerGame;
    public SarenakhGame defaultGame;
    public SarenakhGame currentGame;
    public List<Alphabet> alphabets;
    /// <summary>
    /// getGameIE sets this to true once the server request ends, whether or not it succeeded.
    /// Together with GameData.gameDataWebJobIsDone, it decides whether the menu scene loads at that
    /// point.
    /// </summary>
    public static bool levelsRepoWebJobIsDone = false;
    public static LevelsRepo instance;

    void Awake()
    {
        // The first instance survives scene loads and becomes the shared instance. Any later copy
        // destroys its own GameObject so that only one repository exists.
        if (instance == null)
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        // This must run before loadGame, because loadGame falls back to defaultGame when there is
        // no readable save.
        initializeDefaultGame();
        loadGame();
    }

    private void initializeDefaultGame()
    {
        var constantAddress = "Game Levels/DefaultGames/";
        if (MyAnalyticsManager.instance == null || MyAnalyticsManager.instance.Player == null)
            constantAddress += "GameForVersion1.3.3old";
        else if(MyAnalyticsManager.instance.Player.group.Equals("group-d"))
            constantAddress += "GameForVersion1.3.3new";
        else
            constantAddress += "GameForVersion1.3.3old";

        constantAddress = "Game Levels/DefaultGames/GameForVersion1.3.3new";

        // Resources.Load returns null when nothing exists at the path, and then reading text.text
        // throws.
        TextAsset text = (TextAsset)Resources.Load(constantAddress);
        string data = text.text;
        GameModel defaultGameModel = JsonUtility.FromJson<GameModel>(data);
        foreach (PackModel defaultPack in defaultGameModel.packs)
        {
            // This opens the first level of each pack in the model. A pack with an empty levels
            // list throws here.
            defaultPack.levels[0].state = LevelState.OPEN;
        }
        this.defaultGame = convertGameModelToSarenakhGame(defaultGameModel);

    }

    private Level findLevel(int levelCode)
    {
        // This returns null when no held level has the code. convertGameModelToSarenakhGame then
        // throws when it sets changeLevel on that null.
        return levelsHolder.allLevels.Find((Level le) => le.levelCode == levelCode);
    }

    private void loadGame()
    {
        // saveGame writes to this same path, persistentDataPath plus the separator plus
        // Constants.gameFileName.
        if (File.Exists(Application.persistentDataPath + Path.DirectorySeparatorChar + Constants.gameFileName))
        {
            try
            {
                string fileText = File.ReadAllText(Application.persistentDataPath + Path.DirectorySeparatorChar + Constants.gameFileName);
                GameModel gameFromFile = JsonUtility.FromJson<GameModel>(fileText);
                this.currentGame = convertGameModelToSarenakhGame(gameFromFile);
            }
            catch (ArgumentException)
            {
                this.currentGame = this.defaultGame;
            }
        }
        else
        {
            this.currentGame = this.defaultGame;
        }

        // This always writes, so a first launch creates the save file and an unreadable file is
        // replaced with the default game.
        saveGame();
    }

    public void getGame()
    {
        FindObjectOfType<ProgressbarScript>().setProgress(4f);
        // This needs MyAnalyticsManager.instance.Player to be non-null, unlike
        // initializeDefaultGame, which checks for null. Random.Range with ints excludes the
        // maximum, so cacheRandNum is between 10 and 499 and repeated requests usually differ in
        // URL.
        WWW gameFromServerWWW = new WWW("https://game-server.example/get-game?userId=" + MyAnalyticsManager.instance.Player.id + "&group=" + MyAnalyticsManager.instance.Player.group + "&version=" + Application.version + "&cacheRandNum=" + UnityEngine.Random.Range(10, 500));
        StartCoroutine(getGameIE(gameFromServerWWW));
    }

    IEnumerator getGameIE(WWW www)
    {
        // Yielding the WWW suspends the coroutine until the download finishes or fails.
        yield return www;
        // A network error or a body of exactly "-1" leaves currentGame and the save file
        // untouched. The flag and the progress bar still advance below.
        if (www.error == null && !www.text.Equals("-1"))
        {
            GameModel gameFromServer = JsonUtility.FromJson<GameModel>(www.text);
            foreach (PackModel packFromServer in gameFromServer.packs)
            {
                packFromServer.levels[0].state = LevelState.OPEN;
            }
            // The converted game goes through setCurrentGame, which rebuilds currentGame's packs
            // instead of replacing the object. Code holding the currentGame reference sees the new
            // packs.
            this.setCurrentGame(convertGameModelToSarenakhGame(gameFromServer));
            this.saveGame();
        }
        levelsRepoWebJobIsDone = true;
        FindObjectOfType<ProgressbarScript>().setProgress(9);
        if(GameData.gameDataWebJobIsDone)
        {
            // The menu loads here only if GameData's job had already finished when this reply
            // arrived.
            SceneManager.LoadScene(Constants.scene_menu);
        }
    }

    /// <summary>
    /// Each level model becomes a Level. When changeLevel is 1, it is built from the model's own
    /// fields. Otherwise it is the held Level with the same levelCode. For example, code 12 with
    /// changeLevel 0 yields levelsHolder's level 12, whatever other fields the model carries.
    /// </summary>
    private SarenakhGame convertGameModelToSarenakhGame(GameModel gameFromServer)
    {
        SarenakhGame sarenakhGameResult = new SarenakhGame();
        sarenakhGameResult.name = gameFromServer.name;
        sarenakhGameResult.packs = new List<Pack>();
        foreach (PackModel packFromServer in gameFromServer.packs)
        {
            Pack pack = new Pack();
            pack.packCode = packFromServer.packCode;
            pack.packName = packFromServer.packName;
            pack.price = packFromServer.price;
            // Enum.Parse throws ArgumentException when the state string is not a PackState name.
            // loadGame catches this, but getGameIE does not.
            pack.state = (PackState)Enum.Parse(typeof(PackState), packFromServer.state);
            pack.itemId = packFromServer.itemId;
            List<Level> levelsForPack = new List<Level>();
            foreach (LevelModel levelFromServer in packFromServer.levels)
            {
                Level level = null;
                if (levelFromServer.changeLevel == 1)
                {
                    level = levelFromServer.levelModelToLevel();
                }
                else
                {
                    level = findLevel(levelFromServer.levelCode);
                }
                print(levelFromServer.levelCode);
                // For unchanged levels this writes to the shared held Level, so its changeLevel
                // takes the value from the latest converted model.
                level.changeLevel = levelFromServer.changeLevel;
                levelsForPack.Add(level);
            }
            // This opens the first level of every pack, including a held Level that other packs
            // share. A pack with no levels throws here.
            levelsForPack[0].state = LevelState.OPEN;
            pack.levels = levelsForPack;
            sarenakhGameResult.packs.Add(pack);
        }
        return sarenakhGameResult;
    }

    /// <summary>
    /// currentGame is edited in place. When loadGame found no readable saved game it is the same
    /// object as defaultGame, so the default game's name and packs change too.
    /// </summary>
    private void setCurrentGame(SarenakhGame gameFromServer)
    {
        this.currentGame.name = gameFromServer.name;
        this.currentGame.packs = new List<Pack>();
        foreach (Pack packFromServer in gameFromServer.packs)
        {
            Pack pack = new Pack();
            pack.packName = packFromServer.packName;
            pack.packCode = packFromServer.packCode;
            pack.price = packFromServer.price;
            pack.state = packFromServer.state;
            pack.itemId = packFromServer.itemId;
            List<Level> levelsForPack = new List<Level>();
            foreach (Level levelFromServer in packFromServer.levels)
            {
                Level level;
                if (levelFromServer.changeLevel == 1)
                {
                    level = levelFromServer;
                }
                else
                {
                    // Unchanged levels are looked up by code again. This returns the same held
                    // instance that convertGameModelToSarenakhGame already placed in the pack.
                    level = findLevel(levelFromServer.levelCode);
                }
                levelsForPack.Add(level);
            }
            pack.levels = levelsForPack;
            this.currentGame.packs.Add(pack);
        }
    }

    private void saveGame()
    {
        GameModel gameToServer = convertSarenakhGameToGameModel(this.currentGame);
        // The whole file is overwritten with the current game's JSON each time. Nothing is merged
        // with the previous contents.
        File.WriteAllText(Application.persistentDataPath + Path.DirectorySeparatorChar + Constants.gameFileName, JsonUtility.ToJson(gameToServer));
    }

    private GameModel convertSarenakhGameToGameModel(SarenakhGame currentGame)
    {
        GameModel gameModel = new GameModel();
        gameModel.name = currentGame.name;
        gameModel.packs = new List<PackModel>();
        foreach (Pack aPack in currentGame.packs)
        {
            PackModel packModel = new PackModel();
            packModel.packName = aPack.packName;
            packModel.packCode = aPack.packCode;
            packModel.price = aPack.price;
            packModel.state = aPack.state.ToString();
            packModel.itemId = aPack.itemId;
            List<LevelModel> levelModels = new List<LevelModel>();
            foreach (var aLevel in aPack.levels)
            {
                LevelModel levelModel = new LevelModel();
                // Changed levels are written out in full. Others keep only clue and levelCode,
                // because loading resolves them through findLevel by code.
                if (aLevel.changeLevel == 1)
                {
                    levelModel = aLevel.LevelToLevelModel();
                }
                else
                {
                    levelModel.clue = aLevel.clue;
                    levelModel.levelCode = aLevel.levelCode;
                }
                levelModel.changeLevel = aLevel.changeLevel;
                levelModels.Add(levelModel);
            }
            packModel.levels = levelModels;
            gameModel.packs.Add(packModel);
        }
        return gameModel;
    }

    public Alphabet findAlphabet(string v)
    {
        // Only the first character of v decides the alphabet, so an empty string throws. A
        // character that findIndexWithChar maps to -1 makes First throw, unless some alphabet has
        // code -1.
        int code = findIndexWithChar(v[0]);
        return alphabets.Where((Alphabet a) => a.code == code).First();
    }

    /// <summary>
    /// Letters map to 1 to 33 in alphabet order. Alef with madda gives 1, as alef does; the Arabic
    /// and Persian forms of yeh both give 32. Any other character gives -1.
    /// </summary>
    private int findIndexWithChar(char v)
    {
        switch (v)
        {
            case 'ا':
            case 'آ':
                return 1;
            case 'ب':
                return 2;
            case 'پ':
                return 3;
            case 'ت':
                return 4;
            case 'ث':
                return 5;
            case 'ج':
                return 6;
            case 'چ':
                return 7;
            case 'ح':
                return 8;
            case 'خ':
                return 9;
            case 'د':
                return 10;
            case 'ذ':
                return 11;
            case 'ر':
                return 12;
            case 'ز':
                return 13;
            case 'ژ':
                return 14;
            case 'س':
                return 15;
            case 'ش':
                return 16;
            case 'ص':
                return 17;
            case 'ض':
                return 18;
            case 'ط':
                return 19;
            case 'ظ':
                return 20;
            case 'ع':
                return 21;
            case 'غ':
                return 22;
            case 'ف':
                return 23;
            case 'ق':
                return 24;
            case 'ک':
                return 25;
            case 'گ':
                return 26;
            case 'ل':
                return 27;
            case 'م':
                return 28;
            case 'ن':
                return 29;
            case 'و':
                return 30;
            case 'ه':
                return 31;
            case 'ي':
                return 32;
            case 'ی':
                return 32;
            case 'ئ':
                return 33;
            default:
                return -1;
        }
    }
}

/*
 * Persistent singleton that tracks the player's pack and level and moves that position forward
 * through game.packs. Normal levels are addressed by a pack index and a level counter, while daily
 * levels use the level passed to setCurrentLevel and a fixed pack number of 10000 as the key for
 * saves and rewards. goToNextLevel writes progress to GameData and LastLevelManager and leaves
 * completedPack set, which checkIfPackIsCompleted then reads, so the two run in that order. The
 * class also picks the shop layout, wraps the coin store and shows the rate-us panel.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {

    [HideInInspector]
    public SarenakhGame game;

    /// <summary>
    /// Daily level, returned by getCurrentLevel only while the playing type is DAILY.
    /// </summary>
    private Level todayLevel;
    [HideInInspector]
    public UiManager_MainScene uiManagerMainScene;
    [HideInInspector]
    public Pack completedPack;
    /// <summary>
    /// Index of the level inside the current pack's levels list, not a level code.
    /// </summary>
    private int levelCounter;
    /// <summary>
    /// Written only through setCurrentLevelCode; isTutorialBeingPlayed and the normal-mode alphabet
    /// block save and load read it, while getCurrentLevelCode ignores it.
    /// </summary>
    private int currentLevelCode;
    /// <summary>
    /// Index into game.packs; after the final pack is finished it can equal game.packs.Count.
    /// </summary>
    private int currentPack;
    private LevelType playingLevelType;
    public GameObject RateUsePanel;
    [HideInInspector]
    public float scrollValueInMainMenu = 1.0f;

    private string currentShopVersion;

    private bool isCurrentLevelRewarded;

    public static GameManager instance;

    private MyStoreInterface storeIns;

    /// <summary>
    /// Keeps the first instance across scene loads and destroys later copies, so
    /// GameManager.instance points at one object.
    /// </summary>
    void Awake() {
        if (instance == null) {
            DontDestroyOnLoad(this.gameObject);
            instance = this;
        } else if (instance != this) {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Reads LevelsRepo, MyAnalyticsManager and EconomyInitializer instances, so those must exist
    /// before this Start runs.
    /// </summary>
    void Start() {
        game = LevelsRepo.instance.currentGame;
        uiManagerMainScene = FindObjectOfType<UiManager_MainScene>();
        setCurrentShopVersion();
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    public bool getIsCurrentLevelRewarded() {
        return isCurrentLevelRewarded;
    }

    public void setIsCurrentLevelRewarded(bool f) {
        isCurrentLevelRewarded = f;
    }

    /// <summary>
    /// The analytics group sets a default layout, then the hint pack's maxUseInLevel overrides it:
    /// 2 forces "list", 3 forces "royale", other values keep the group's choice. E.g. group-b with
    /// maxUseInLevel 2 ends as "list".
    /// </summary>
    private void setCurrentShopVersion() {

        if (MyAnalyticsManager.instance.Player.group.Equals("group-a") || MyAnalyticsManager.instance.Player.group.Equals("group-c")) {
            currentShopVersion = "list";
        } else {
            currentShopVersion = "royale";
        }

        if (EconomyInitializer.instance.currentHintPack.maxUseInLevel == 2) {
            currentShopVersion = "list";
        } else if (EconomyInitializer.instance.currentHintPack.maxUseInLevel == 3) {
            currentShopVersion = "royale";
        }

    }

    public string getCurrentShopVersion() {
        return currentShopVersion;
    }

    /// <summary>
    /// Creates the store lazily as PlayerProperties on first use and reuses it afterwards.
    /// </summary>
    public MyStoreInterface getStoreInstance() {
        if (storeIns == null) {
            storeIns = new PlayerProperties();
        }
        return storeIns;
    }

    /// <summary>
    /// A level counts as complete when no answer is still unfound, so a level with no answers is
    /// complete at once.
    /// </summary>
    public bool checkIfLevelIsCompleted() {
        int notFoundAnswers = getCurrentLevel().levelAnswers.Count(a => {
            return !a.isFound;
        });

        if (notFoundAnswers == 0) {
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// Daily levels save nothing here. Trace for a pack of 5 levels with levelCounter 4: level 4 is
    /// saved with state, no level 5 is opened, the counter becomes 5, which equals the count, so
    /// completedPack is set, the counter resets to 0 and currentPack advances.
    /// </summary>
    public void goToNextLevel(LevelState state) {

        if (getPlayingLevelType() == LevelType.DAILY) {
            //do nothing;
        } else {
            GameData.instance.addLevelToSaved(levelCounter, game.packs[currentPack].packCode, state);

            // Opens the next level only inside the same pack; the first level of the next pack is
            // not opened here.
            if (levelCounter < game.packs[currentPack].levels.Count - 1) {
            
                GameData.instance.addLevelToSaved(levelCounter + 1, game.packs[currentPack].packCode, LevelState.OPEN);
            } 

            levelCounter++;
            if (game.packs[currentPack].levels.Count == levelCounter) {
                completedPack = game.packs[currentPack];
                levelCounter = 0;
                currentPack++;
            }

            // After the last pack there is no level to point at; the pack index past the end is saved.
            if (currentPack < game.packs.Count) {
                GameData.instance.setCurrentLevel(game.packs[currentPack].levels[levelCounter].levelCode);
            }
            GameData.instance.setCurrentPack(currentPack);
            // Runs after the counters have moved, so the saved position is the new one.
            saveLastLevel();
        }
    }

    /// <summary>
    /// Skipped for daily levels; during the tutorial the position is stored as pack 0, counter 1.
    /// </summary>
    public void saveLastLevel() {
        if (getPlayingLevelType() != LevelType.DAILY) {

            if(isTutorialBeingPlayed()) {
                LastLevelManager.instance.saveLastPackAndLevelCounter(0, 1);
            } else {
                LastLevelManager.instance.saveLastPackAndLevelCounter(getCurrentPack(), getCurrentLevelCounter());
            }
        }
    }

    public LevelType getPlayingLevelType() {
        return playingLevelType;
    }

    /// <summary>
    /// Returns false when no pack was just finished. Otherwise it logs the completion and opens the
    /// new current pack if it is locked. When the finished pack was index 0 (current pack now 1),
    /// it clears completedPack, points saved progress at pack 1's first level and returns false; in
    /// every other case completedPack stays set and it returns true.
    /// </summary>
    public bool checkIfPackIsCompleted() {
        if (completedPack == null)
            return false;

        GameAnalyticsScript.instance.packCompleted();

        if (currentPack < game.packs.Count) {
            if (game.packs[currentPack].state == PackState.LOCKED) {
                GameData.instance.addPackToSaved(currentPack, PackState.OPEN);
            }
        }

         if (getCurrentPack() == 1) {
            completedPack = null;
            GameData.instance.setCurrentLevel(game.packs[1].levels[0].levelCode);
            GameData.instance.setCurrentPack(1);
            levelCounter = 0;
            return false;
        }

        return true;
    }

    public void setCurrentLevel(Level level) {
        todayLevel = level;
    }

    public bool hasEnoughCoin(int cost) {
        if (getStoreInstance().getCoinsAmount() >= cost)
            return true;
        return false;
    }

    /// <summary>
    /// Normal levels are read by indexing game.packs with currentPack and levelCounter.
    /// </summary>
    public Level getCurrentLevel() {
        if(playingLevelType == LevelType.DAILY) {
            return todayLevel;
        }
        return game.packs[currentPack].levels[levelCounter];
    }

    /// <summary>
    /// True only on the last level of the last pack, e.g. with 3 packs, pack index 2 and the
    /// counter at that pack's final index.
    /// </summary>
    internal bool isLastLevelInGame() {
        if (getCurrentPack()== game.packs.Count - 1 &&
            getCurrentLevelCounter() == game.packs[getCurrentPack()].levels.Count - 1) {
            return true;
        }

        return false;
    }

    public void setCurrentLevelCounter(int num) {
        levelCounter = num;
    }

    /// <summary>
    /// In daily mode the counter comes from DailyShuffleManager's model for today.
    /// </summary>
    public int getCurrentLevelCounter() {
        if (playingLevelType == LevelType.DAILY) {
           return DailyShuffleManager.instance.getTodayLevelModel().dailyCounter;
        }
        return levelCounter;
    }

    public void setCurrentPackNumber(int num) {
        currentPack = num;
    }

    /// <summary>
    /// 10000 is the pack number used for daily levels in the save, load and reward keys of this
    /// class.
    /// </summary>
    public int getCurrentPack() {
        if (playingLevelType == LevelType.DAILY) {
           return 10000;
        }
        return currentPack;
    }

    public void setCurrentLevelCode(int num) {
        currentLevelCode = num;
    }

    /// <summary>
    /// Reads the code from the current level itself rather than from currentLevelCode.
    /// </summary>
    public int getCurrentLevelCode() {

        return getCurrentLevel().levelCode;
    }

    /// <summary>
    /// Tutorial means pack 0, stored level code 0 and normal play.
    /// </summary>
    public bool isTutorialBeingPlayed() {
        if (currentPack == 0 &&
            currentLevelCode == 0 &&
            playingLevelType == LevelType.NORMAL) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Alphabet blocks are keyed by pack and level code: daily uses 10000 and the level's own code,
    /// normal uses currentPack and the stored currentLevelCode.
    /// </summary>
    public void saveLastLevel(List<AlphabetBlock> alphabetBlocksForSave) {
        if (playingLevelType == LevelType.DAILY) {
            LastLevelManager.instance.saveLevelAlphabetBlocks(10000, getCurrentLevel().levelCode, alphabetBlocksForSave);
        } else {
            LastLevelManager.instance.saveLevelAlphabetBlocks(currentPack, currentLevelCode, alphabetBlocksForSave);
        }
    }

    /// <summary>
    /// Reward keys differ from the save keys: normal mode uses the level counter, daily uses the
    /// level code; isLevelRewardedBefore reads with the same keys.
    /// </summary>
    public void addRewardedLevel() {
        if (playingLevelType == LevelType.DAILY) {
            RewardedLevelsManager.instance.addRewardedLevel(10000, getCurrentLevel().levelCode);
        } else {
            RewardedLevelsManager.instance.addRewardedLevel(currentPack, levelCounter);
        }
    }

    public bool isLevelRewardedBefore() {
        if (playingLevelType == LevelType.DAILY) {
            return RewardedLevelsManager.instance.isLevelRewardedBefore(10000, getCurrentLevel().levelCode);
        } else {
            return RewardedLevelsManager.instance.isLevelRewardedBefore(currentPack, levelCounter);
        }
    }

    public void setPlayingLevelType(LevelType t) {
        playingLevelType = t;
    }

    public List<AlphabetBlockHelper> getSavedAlphabetBlocks() {
        if (playingLevelType == LevelType.DAILY) {
            return LastLevelManager.instance.getSavedAlphabetBlocks(10000, getCurrentLevel().levelCode);
        } else {
            return LastLevelManager.instance.getSavedAlphabetBlocks(currentPack, currentLevelCode);
        }
    }

    /// <summary>
    /// Shows the panel at most once for each whichTime value and never after the player has rated;
    /// it is marked seen before it is created.
    /// </summary>
    public void showRateUsPanel(int whichTime) {
        if (RateUsScript.instance.HadPlayerRated())
            return;
        if (RateUsScript.instance.HadPlayerSeenRateUs(whichTime))
            return;

        RateUsScript.instance.playerSawRateUs(whichTime);
        // Needs an object named CanvasMain in the scene; the close button sits under child 0 of
        // the panel's first child and the rate button under child 1.
        GameObject newRateU = Instantiate(RateUsePanel, GameObject.Find("CanvasMain").transform);
        newRateU.transform.GetChild(0).GetChild(0).GetComponentInChildren<Button>().onClick.AddListener(() => {
            removeRateUsPanel(newRateU);
        });

        newRateU.transform.GetChild(0).GetChild(1).GetComponentInChildren<Button>().onClick.AddListener(() => {
            rateUseClicked(newRateU);
        });
    }

    public void rateUseClicked(GameObject g) {

        RateUsScript.instance.rateUs();
        removeRateUsPanel(g);
    }

    public void removeRateUsPanel(GameObject g) {
        Destroy(g);
    }

    /// <summary>
    /// Finds the pack whose packCode equals getCurrentPack, switches to normal play, points
    /// progress at that pack's first level, clears completedPack and loads the gameplay scene.
    /// </summary>
    public void openNextLevel() {
        Pack p = game.packs.Find(pp => {
            return pp.packCode == getCurrentPack();
        });
        setPlayingLevelType(LevelType.NORMAL);
        GameData.instance.setCurrentLevel(p.levels[0].levelCode);
        setCurrentLevelCounter(0);
        GameData.instance.setCurrentPack(p.packCode);

        completedPack = null;

        SceneManager.LoadScene(Constants.scene_gamePlay);
    }

}

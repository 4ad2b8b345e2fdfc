/*
 * Holds shared constants: the store name, scene build indexes, the names of files saved under the
 * persistent data path, currency and resource item type strings, and the server endpoint URLs, all
 * built from one domain.
 */
using UnityEngine;

public class Constants {

    public const string marketName = "cafeBazaar";
    /// <summary>
    /// The only field that is not const, so it is assigned at run time.
    /// </summary>
    public static string marketURL;

    //scenes
    public const int scene_blackSceneOne = 0;
    /// <summary>
    /// Scene values are build indexes passed to SceneManager.LoadScene. They are not in declaration
    /// order: tutorial is 2 and menu is 3, and no constant takes 6.
    /// </summary>
    public const int scene_blackSceneTwo = 1;
    public const int scene_menu = 3;
    public const int scene_levels = 4;
    public const int scene_tutorial = 2;
    public const int scene_gamePlay = 5;
    public const int scene_shop = 7;
    
    //Fiels Address
    public const string playerDataFileName = "playerData.dat";
    /// <summary>
    /// Managers join each name to Application.persistentDataPath. Renaming one leaves the data
    /// already saved under the old name unread.
    /// </summary>
    public const string shopDataFileName = "shopData.dat";
    public const string hintPackDataFileName = "hintPackData.dat";
    public const string videoHintDataFileName = "videoHintData.dat";
    public const string myAnalyticsPlayerDataFileName = "myAnalyticsPlayer.dat";
    public const string myAnalyticsHintUsesDataFileName = "myAnalyticsHintUses.dat";
    public const string myAnalyticsPurchasesDataFileName = "myAnalyticsPurchases.dat";
    public const string myAnalyticsShopOpenedsDataFileName = "myAnalyticsShopOpeneds.dat";
    public const string notificationDataFileName = "notifications.dat";
    public const string LastLevelDataFileName = "lastLevel.dat";
    public const string RewardedLevelsDataFileName = "rewardedLevels.dat";
    public const string hintButtonTutFileName = "hintButtonTut.dat";
    public const string gameFileName = "gameData.dat";
    public const string levelsAnalyticsDataFileName = "levelsAnalytics.dat";
    public const string todayLevelFileName = "todayLevel.dat";
    public const string dailySolvedLevelsFileName = "dailySolvedLevels.dat";
    public const string sessionsFileName = "sessions.dat";
    public const string retentionsFileName = "retentions.dat";

    /// <summary>
    /// ISO 4217 code for the Iranian rial.
    /// </summary>
    public const string currency = "IRR";
    //itemTypes
    public const string resourceItemTypeSolveLevelReward = "level_solve_reward";
    public const string resourceItemTypeBuyCoinPack = "buy_coin_pack";
    public const string resourceItemTypeBuyPuzzlePack = "buy_puzzle_pack";
    public const string resourceItemTypeVideoCoin = "video_coin";
    public const string resourceItemTypeRevealAnswer = "reveal_answer";
    public const string resourceItemTypeSkipLevel = "skip_level";
    public const string resourceItemTypeDoublePrize = "buy_double_prize";
    public const string resourceItemTypePurchasePuzzlePack = "purchase_puzzle_pack";
    public const string resourceCurrencyCoin = "coin";
    public const string resourceItemTypeInitialCoin = "initial_coin";
    public const string resourceItemTypeGetGift = "gift_code";

    //server urls
    public const string serverDomain = "http://game-server.example";
    /// <summary>
    /// Each endpoint is concatenated with serverDomain at compile time, so changing the domain
    /// moves them all. Callers append their own query strings, such as getShopURL + "?group=...".
    /// </summary>
    public const string createNewPlayerURL = serverDomain + "/new-player";
    public const string getShopURL = serverDomain + "/shop";
    public const string getHintPackURL = serverDomain + "/hint-pack";
    public const string sendPurchaseToServerURL = serverDomain + "/purchase";
    public const string sendHintUseToServerURL = serverDomain + "/hint-use";
    public const string updatePlayerCoinsInServerURL = serverDomain + "/update-player-coins";
    public const string sendErrorReportURL = serverDomain + "/send-error";
    public const string checkForForceUpdateURL = serverDomain + "/update-needed";
    public const string useGiftURL = serverDomain + "/use-gift";
    public const string getPacksAndLevelsURL = serverDomain + "/get-game";
    public const string addLevelStardedURL = serverDomain + "/level-started";
    public const string addLevelSolvedURL = serverDomain + "/level-solved";
    public const string getTodayLevelURL = serverDomain + "/get-daily-level";
    public const string validatePurchaseURL = serverDomain + "/validate-purchase";
    /// <summary>
    /// This is the daily-level endpoint used by DailyShuffleManager, separate from
    /// addLevelSolvedURL.
    /// </summary>
    public const string levelSolvedURL = serverDomain + "/daily-level-solved";
    public const string setPlayerFirebaseTokenURL = serverDomain + "/set-player-firebase-token";
    public const string getTodayLevelImageURL = serverDomain + "/get-daily-level-image";
    public const string shopOpenedURL = serverDomain + "/shop-opened";
    public const string getPlayerPropsURL = serverDomain + "/get-props";
    public const string sendSessionsURL = serverDomain + "/new-session";
    public const string retentionEventURL = serverDomain + "/retention";
    /// <summary>
    /// RetentionManager calls this once for each stored retention time, passing the time as a date
    /// parameter.
    /// </summary>
    public const string notSentRetentionsURL = serverDomain + "/not-sent-retentions";
    public const string requestForInvitationPrizeURL = serverDomain + "/request-for-invite-prize";
    public const string checkForInvitePrizeURL = serverDomain + "/check-for-invite-prize";
}

/*
 * Keeps one analytics object alive across scene loads and turns game actions into GameAnalytics
 * calls. Design events are colon-separated paths; level and pack events read the current pack and
 * level from GameManager when they are sent, so they describe whatever is loaded at that moment.
 * Coin gains are sent as Source resource events and coin spending as Sink events. Real-money
 * purchases send a business event, and coin packs also send the coins they add.
 */
using GameAnalyticsSDK;
using UnityEngine;

/// <summary>
/// Singleton that sends the game's events to GameAnalytics: design events, coin resource events and
/// purchases.
/// </summary>
public class GameAnalyticsScript : MonoBehaviour {

    public static GameAnalyticsScript instance;

    /// <summary>
    /// The first copy marks itself to survive scene loads and becomes the instance. A copy created
    /// later, for example by reloading a scene that holds this object, destroys its own GameObject.
    /// </summary>
    void Awake() {
        if (instance == null) {
            DontDestroyOnLoad(gameObject);
            instance = this;
        } else if (instance != this) {
            Destroy(gameObject);
        }
    }

    public void customEvent(string eventName) {
        GameAnalytics.NewDesignEvent(eventName);
    }

    public void tutorialEvent(string step) {
        GameAnalytics.NewDesignEvent("tutorial:" + step);
    }

    /// <summary>
    /// The pack index is shown 1-based. With pack index 0, level code 7 and "completed", the event
    /// is "level:completed:1:7".
    /// </summary>
    private void levelEvent(string what) {
        GameAnalytics.NewDesignEvent("level:" + what + ":" + (GameManager.instance.getCurrentPack() + 1) + ":" + GameManager.instance.getCurrentLevelCode());
    }

    public void levelStarted() {
        levelEvent("started");
    }

    public void levelCompleted() {
        levelEvent("completed");
    }

    public void levelSkipped() {
        levelEvent("skipped");
    }

    public void packCompleted() {
        GameAnalytics.NewDesignEvent("pack:completed:" + (GameManager.instance.getCurrentPack() + 1));
    }

    public void addHintUse(string hintType) {
        GameAnalytics.NewDesignEvent("hint:" + hintType);
    }

    public void wrongPlacementTutorialShowed() {
        GameAnalytics.NewDesignEvent("wrongPlacementTutorial:showed");
    }

    public void wrongPlacementTutorialOkClicked() {
        GameAnalytics.NewDesignEvent("wrongPlacementTutorial:okClicked");
    }

    public void coinRecievedOnLevelSolve(int amount) {
        // The level code is turned into a string and used as the item id, so rewards can be
        // grouped by level.
        GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, Constants.resourceCurrencyCoin, amount, Constants.resourceItemTypeSolveLevelReward, GameManager.instance.getCurrentLevelCode() + "");
    }

    public void coinRecievedOnGift(int amount) {
        GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, Constants.resourceCurrencyCoin, amount, Constants.resourceItemTypeGetGift, "gift");
    }

    public void coinSpentOnHint(int amount, string itemType) {
        GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, Constants.resourceCurrencyCoin, amount, itemType, GameManager.instance.getCurrentLevelCode() + "");
    }

    public void coinPackBought(string itemId, int price, int amount, string title) {
        // Two events are sent: the money paid as a business event, then the coins gained as a
        // resource event with the same item id.
        GameAnalytics.NewBusinessEvent(Constants.currency, price, Constants.resourceItemTypeBuyCoinPack, itemId, title);
        GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, Constants.resourceCurrencyCoin, amount, Constants.resourceItemTypeBuyCoinPack, itemId);
    }

    public void puzzlePackBoughtWithRealMoney(string itemId, int price, string itemType) {
        // The caller's itemType fills the item-type slot, and the fixed puzzle-pack constant fills
        // the last argument, the cart type.
        GameAnalytics.NewBusinessEvent(Constants.currency, price, itemType, itemId, Constants.resourceItemTypePurchasePuzzlePack);
    }
}

using UnityEngine;

/// <summary>
/// The store kept in PlayerPrefs. The balance starts at the current hint pack's initialCoins; owned
/// packs are kept one key each. Real-money items go through the store's billing and are owned only
/// once it confirms them.
/// </summary>
public class PlayerProperties : MyStoreInterface {

    private const string coinsKey = "coins";
    private const string puzzlePackKeyPrefix = "puzzlePack_";

    public PlayerProperties() {
        if (!PlayerPrefs.HasKey(coinsKey)) {
            setCoinsAmount(EconomyInitializer.instance.currentHintPack.initialCoins);
        }
    }

    public int getCoinsAmount() {
        return PlayerPrefs.GetInt(coinsKey);
    }

    private void setCoinsAmount(int amount) {
        PlayerPrefs.SetInt(coinsKey, amount);
        PlayerPrefs.Save();
    }

    public void giveCoins(int amount) {
        setCoinsAmount(getCoinsAmount() + amount);
    }

    public void takeCoins(int amount) {
        setCoinsAmount(getCoinsAmount() - amount);
    }

    public bool hasEnoughCoins(int amount) {
        return getCoinsAmount() >= amount;
    }

    public bool hasDoubleCoins() {
        return hasPuzzlePack(EconomyInitializer.instance.currentShop.doubleCoin.bazaarId);
    }

    public void buyCoinPack(string bazaarId, string payload) {
        DaldezaPurchaseHelper.instance.purchase(bazaarId, payload);
    }

    public void buyPuzzlePack(string itemId, string payload, int price) {
        takeCoins(price);
        puzzlePackSuccessfullyBought(itemId);
    }

    public void buyPuzzlePackWithRealMoney(string itemId, string payload, int price) {
        DaldezaPurchaseHelper.instance.purchase(itemId, payload);
    }

    public void puzzlePackSuccessfullyBought(string itemId) {
        PlayerPrefs.SetInt(puzzlePackKeyPrefix + itemId, 1);
        PlayerPrefs.Save();
    }

    public bool hasPuzzlePack(string itemId) {
        return PlayerPrefs.HasKey(puzzlePackKeyPrefix + itemId);
    }
}

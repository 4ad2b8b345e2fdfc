/// <summary>
/// The player's store: coins and owned puzzle packs, handed out by GameManager.getStoreInstance.
/// </summary>
public interface MyStoreInterface {
    int getCoinsAmount();
    void giveCoins(int amount);
    void takeCoins(int amount);
    bool hasEnoughCoins(int amount);
    bool hasDoubleCoins();
    void buyCoinPack(string bazaarId, string payload);
    void buyPuzzlePack(string itemId, string payload, int price);
    void buyPuzzlePackWithRealMoney(string itemId, string payload, int price);
    void puzzlePackSuccessfullyBought(string itemId);
    bool hasPuzzlePack(string itemId);
}

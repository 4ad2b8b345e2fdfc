using System.Collections.Generic;

/// <summary>
/// The coin shop of a player group: its coin packs and the coin doubler, filled by JsonUtility from
/// the Inspector defaults, the server or the cached copy.
/// </summary>
[System.Serializable]
public class Shop {
    public string name;
    public List<CoinPack> coinPacks;
    public DoubleCoin doubleCoin;
}

[System.Serializable]
public class CoinPack {
    public int price;
    public int coinCount;
    public string bazaarId;
}

/// <summary>
/// active is 1 when the doubler is offered.
/// </summary>
[System.Serializable]
public class DoubleCoin {
    public int active;
    public string name;
    public int price;
    public string bazaarId;
}

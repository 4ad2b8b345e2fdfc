/*
 * Serializable analytics player profile. The constructor takes the coin balance from the store
 * when GameManager exists (otherwise 0) and starts both history lists empty, so neither is null.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MyAnalyticsPlayer {

    public string id;
    public string group;
    public int coins;

    public string deviceName;
    public string deviceModel;

    public List<MyAnalyticsHintUse> playerHintUses;
    public List<MyAnalyticsPurchase> playerPurchases;

    public MyAnalyticsPlayer()
    {
        if(GameManager.instance==null)
        {
            coins=0;
        }
        else
        {
            coins=GameManager.instance.getStoreInstance().getCoinsAmount();
        }
        playerHintUses =new List<MyAnalyticsHintUse>();
        playerPurchases =new List<MyAnalyticsPurchase>();
    }

}

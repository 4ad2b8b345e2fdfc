/*
 * One in-app purchase event. At construction it captures the player id, 1-based pack and level,
 * coin balance, item, price, token, shop name, app version and a local timestamp with
 * milliseconds.
 */
using System;
using UnityEngine;

[System.Serializable]
public class MyAnalyticsPurchase{

    public string userId;

    public int pack;
    public int level;
    public int coins;

    public string purchaseItemId;
    public int purchasePrice;

    public string token;

    public string shopName;

    public string date;

    public string version;

    public MyAnalyticsPurchase(string purchaseItemId,int purchasePrice,string token,string shopOrHintpackName)
    {
       this.userId=MyAnalyticsManager.instance.Player.id;
       this.pack=GameManager.instance.getCurrentPack()+1;
       this.level=GameManager.instance.getCurrentLevelCounter()+1;
       this.coins=GameManager.instance.getStoreInstance().getCoinsAmount();

       this.purchaseItemId=purchaseItemId;
       this.purchasePrice=purchasePrice;
       this.token=token;

       this.shopName=shopOrHintpackName;

       this.version=Application.version;

       this.date=DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
    }

    /// <summary>
    /// Equality compares only the date strings, and MyAnalyticsManager.removePurchase relies on
    /// this. An argument that is not a MyAnalyticsPurchase makes the cast throw.
    /// </summary>
    public  override bool Equals(System.Object obj)
    {
         MyAnalyticsPurchase myPurchase=(MyAnalyticsPurchase)obj;
         return this.date.Equals(myPurchase.date);
    }

    public  override int GetHashCode()
    {
        return base.GetHashCode();
    }
}

/*
 * One hint purchase event. It is filled at construction from the current player, game position,
 * coin balance and hint pack, then serialized for saving to disk and sending to the server.
 */
using System;
using UnityEngine;

[System.Serializable]
public class MyAnalyticsHintUse {

    public string userId;
    public int pack;
    public int level;
    public int levelCode;
    public int coins;

    public string hintPackName;
    public int hintPrice;
    public string hintType;

    public string date;

    public string version;

    /// <summary>
    /// Pack and level are stored 1-based, so a current pack index of 0 is saved as 1. The player,
    /// GameManager, store and current hint pack must already exist. The timestamp uses local time
    /// with milliseconds.
    /// </summary>
    public MyAnalyticsHintUse(int hintPrice,string hintType)
    {
        this.userId=MyAnalyticsManager.instance.Player.id;
        this.pack=GameManager.instance.getCurrentPack()+1;
        this.level=GameManager.instance.getCurrentLevelCounter()+1;
        this.levelCode=GameManager.instance.getCurrentLevelCode();
        this.coins=GameManager.instance.getStoreInstance().getCoinsAmount();

        this.hintPackName=EconomyInitializer.instance.currentHintPack.name;
        this.hintPrice=hintPrice;
        this.hintType=hintType;

        this.version=Application.version;

        this.date=DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
    }
   
    /// <summary>
    /// Two records count as equal when their date strings match, and List.Remove in
    /// MyAnalyticsManager.removeHintUse relies on this. obj must be a MyAnalyticsHintUse, or the
    /// cast throws.
    /// </summary>
    public  override bool Equals(System.Object obj)
    {
         MyAnalyticsHintUse myUse=(MyAnalyticsHintUse)obj;
         return this.date.Equals(myUse.date);
    }

    public  override int GetHashCode()
    {
        return base.GetHashCode();
    }
}

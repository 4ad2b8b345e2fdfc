/*
 * Records one shop opening from caller-supplied fields plus a random id.
 */
using System;
using UnityEngine;

[System.Serializable]
public class MyAnalyticsShopOpened
{
    public int id;
    public string userId;
    public int pack;
    public int level;
    public string version;
    public int coins;
    public string clickedFrom;

    public MyAnalyticsShopOpened(string userId,int pack,int level,string version,int coins,string clickedFrom)
    {
        // Random.Range with int arguments excludes the maximum, so ids fall between 1 and 9999.
        // Equals compares only this id, so removal in MyAnalyticsManager matches on it.
        id=UnityEngine.Random.Range(1,10000);
        this.userId=userId;
        this.pack=pack;
        this.level=level;
        this.version=version;
        this.coins=coins;
        this.clickedFrom=clickedFrom;
    }

    public  override bool Equals(System.Object obj)
    {
         MyAnalyticsShopOpened myShopOpened=(MyAnalyticsShopOpened)obj;
         return this.id.Equals(myShopOpened.id);
    }

    public  override int GetHashCode()
    {
        return base.GetHashCode();
    }
}

/*
 * Serializable economy settings for hints and rewards. EconomyInitializer reads them with
 * JsonUtility from a server reply or the saved file and writes them back, so the public field
 * names must match the JSON keys.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class HintPack {

    public HintPack(long id, string name, int maxUseInLevel, int maxUseInDay, int maxUseInTime, int videoHintPrice, int coinHintPrice, int timeToWait, int levelSolvePrize, int skipLevelCost, int initialCoins, int canUseHintAfterFinishingVideoHint, string type, List<PackForPackSelection> packsAfterSolvingPrevPack, float hintButtonWaitingTime1, float hintButtonWaitingTime2) {
        this.id = id;
        this.name = name;
        this.maxUseInLevel = maxUseInLevel;
        this.maxUseInDay = maxUseInDay;
        this.maxUseInTime = maxUseInTime;
        this.videoHintPrice = videoHintPrice;
        this.coinHintPrice = coinHintPrice;
        this.timeToWait = timeToWait;

        this.levelSolvePrize = levelSolvePrize;
        this.skipLevelCost = skipLevelCost;
        this.initialCoins = initialCoins;

        this.canUseHintAfterFinishingVideoHint = canUseHintAfterFinishingVideoHint;

        this.type = type;
        this.hintButtonWaitingTime1 = hintButtonWaitingTime1;
        this.hintButtonWaitingTime2 = hintButtonWaitingTime2;
        this.packsAfterSolvingPrevPack = packsAfterSolvingPrevPack;
    }

    public long id;
    public string name;

    public int maxUseInLevel;
    /// <summary>
    /// DayRestricted uses this as the cap on video hint uses per calendar day.
    /// </summary>
    public int maxUseInDay;
    public int maxUseInTime;

    public int videoHintPrice;
    public int coinHintPrice;
    public int timeToWait;

    public int levelSolvePrize;
    public int skipLevelCost;
    public int initialCoins;

    public int canUseHintAfterFinishingVideoHint;

    /// <summary>
    /// EconomyInitializer.setVideoHintType compares this against LEVEL_RES, TIME_RES and DAY_RES;
    /// only DAY_RES changes the video hint.
    /// </summary>
    public string type;

    public float hintButtonWaitingTime1;
    public float hintButtonWaitingTime2;

    /// <summary>
    /// Serialized as a JSON array of PackForPackSelection objects.
    /// </summary>
    public List<PackForPackSelection> packsAfterSolvingPrevPack;

}

/*
 * Serializable pack description with its code, name, store item id, state text, price and levels.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PackModel
{
    public int packCode;
    public string packName;
    public string itemId;
    public string state;
    public int price;
    public List<LevelModel> levels;
}

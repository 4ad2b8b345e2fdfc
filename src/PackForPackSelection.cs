/*
 * Serializable entry for one puzzle pack, holding its code, price, name, store item id and state
 * string. The constructor stores its bazaarId argument in itemId.
 */
using UnityEngine;

[System.Serializable]
public class PackForPackSelection {

    public int code;
    public int price;
    public string name;
    public string itemId;
    public string state;

    public PackForPackSelection(int code, int price, string name, string bazaarId, string state) {
        this.code = code;
        this.price = price;
        this.name = name;
        this.itemId = bazaarId;
        this.state = state;
    }
}

/*
 * A pack at play time: its code, name, price, state, item id and levels.
 */
using System.Collections.Generic;

public class Pack {
    public int packCode;
    public string packName;
    public int price;
    public PackState state;
    public string itemId;
    public List<Level> levels;
}

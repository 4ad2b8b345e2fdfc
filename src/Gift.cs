/*
 * Plain data record for a gift code: name, type, coin amount, user limit and end date, all set
 * once through the constructor.
 */
using UnityEngine;

public class Gift {
    public string code;
    public string name;
    public string type;
    public int coinAmount;
    public int usersLimit;
    public System.DateTime endDate;

    public Gift(string code, string name, string type, int coinAmount, int usersLimit, System.DateTime endDate) {
        this.code = code;
        this.name = name;
        this.type = type;
        this.coinAmount = coinAmount;
        this.usersLimit = usersLimit;
        this.endDate = endDate;
    }
}

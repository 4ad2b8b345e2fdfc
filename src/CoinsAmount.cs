using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// While the flag is off, the label mirrors the store balance every frame. increaseCoinsAmount only
/// lasts if the flag is set.
/// </summary>
public class CoinsAmount : MonoBehaviour {

    private static bool dontUpdateCoinsAmount;

	// Update is called once per frame
	void Update () {

        if (!dontUpdateCoinsAmount) {

            setCoinsAmount();
        }
    }

    /// <summary>
    /// minus is subtracted only from the shown number. For example, a balance of 100 with minus 30
    /// shows 70.
    /// </summary>
    public void setCoinsAmount(int minus = 0) {
        GetComponent<Text>().text = (GameManager.instance.getStoreInstance().getCoinsAmount() - minus) + string.Empty;

    }

    public void increaseCoinsAmount(int count) {
        // Reads the current label text back as the base amount, so the text must stay a plain
        // integer.
        int currentAmount = int.Parse(GetComponent<Text>().text);
        GetComponent<Text>().text = (currentAmount + count) + string.Empty;
    }

    /// <summary>
    /// Static, so the setting is shared by every coin label.
    /// </summary>
    public static void setDontUpdateCoinsAmount(bool f) {

        dontUpdateCoinsAmount = f;
    }
}

/*
 * Keeps one persistent instance that opens the store page for rating through an Android intent.
 * PlayerPrefs records whether the player rated and which rate prompts they have seen.
 */
using UnityEngine;

public class RateUsScript : MonoBehaviour
{
    public static RateUsScript instance;

    private void Awake()
    {
        if (instance == null)
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    public void rateUs()
    {
        // The rating flag is saved before the store opens, so it counts as rated even if the
        // player leaves without rating.
        playerRateUs();

        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_EDIT"));
        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
        AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "bazaar://details?id=com.example.sarenakh");
        intentObject.Call<AndroidJavaObject>("setData", uriObject);

        // Setting the package sends the intent only to that store app, not to a chooser.
        intentObject.Call<AndroidJavaObject>("setPackage", "com.farsitel.bazaar");

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("startActivity", intentObject);
    }

    void playerRateUs()
    {
        PlayerPrefs.SetInt("rated", 1);
        PlayerPrefs.Save();
    }

    public bool HadPlayerRated()
    {
        if (PlayerPrefs.HasKey("rated") && PlayerPrefs.GetInt("rated") == 1) return true;
        return false;
    }

    /// <summary>
    /// Each prompt has its own key, e.g. whichTime 2 checks "seenRateUs2". Only the key's presence
    /// matters, not its value.
    /// </summary>
    public bool HadPlayerSeenRateUs(int whichTime)
    {
        if (PlayerPrefs.HasKey("seenRateUs" + whichTime)) return true;
        return false;
    }

    public void playerSawRateUs(int whichTime)
    {
        PlayerPrefs.SetInt("seenRateUs"+whichTime, 1);
        PlayerPrefs.Save();
    }
}

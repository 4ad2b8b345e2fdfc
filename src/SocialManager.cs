/*
 * Opens the mail and SMS apps through mailto: and sms: URLs with escaped text, and opens the two
 * configured page URLs. Sharing builds an Android ACTION_SEND intent through Unity's Java bridge.
 * It can attach an image file and start either a given app or the system chooser. Another method
 * asks Android's package manager whether an app can be launched. The intent and package calls work
 * only on Android.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// Email, SMS, sharing and the game's social pages, through the phone's intents and URLs.
/// </summary>
public class SocialManager : MonoBehaviour {

    public string telegramChannelURL = "http://telegram.example/channel";
    public string instagramPageURL = "http://instagram.example/page";

    public void sendEmail(string email, string subject, string body) {
        Application.OpenURL("mailto:" + email + "?subject=" + WWW.EscapeURL(subject) + "&body=" + WWW.EscapeURL(body));
    }

    public void sendSms(string message, string number) {
        Application.OpenURL("sms:" + number + "?body=" + WWW.EscapeURL(message));
    }

    /// <summary>
    /// Shares the text, and the image when it exists under persistentDataPath, with the given app
    /// package, or through the chooser when the package is empty.
    /// </summary>
    public void shareWithApps(string title, string message, string imagePath, string package) {
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "text/plain");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), title);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), message);
        // imagePath is added directly to persistentDataPath with no separator, so it must start
        // with one, for example "/shot.jpg".
        string imageFile = Application.persistentDataPath + imagePath;
        if (File.Exists(imageFile)) {
            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
            AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + imageFile);
            intentObject.Call<AndroidJavaObject>("setType", "image/jpeg");
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
        }

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        // A null package is not equal to string.Empty, so it also takes the setPackage branch.
        if (package != string.Empty) {
            intentObject.Call<AndroidJavaObject>("setPackage", package);
            currentActivity.Call("startActivity", intentObject);
        } else {
            // The chooser uses the same title as the subject.
            AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, title);
            currentActivity.Call("startActivity", chooser);
        }
    }

    public bool appIsInstalled(string package) {
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
        // Android returns null when no launchable app has this package, which gives false here.
        return packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", package) != null;
    }

    public void joinTelegramChannel() {
        Application.OpenURL(telegramChannelURL);
    }

    public void followInstagram() {
        Application.OpenURL(instagramPageURL);
    }
}

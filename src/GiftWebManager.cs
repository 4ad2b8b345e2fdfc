/*
 * Persistent singleton that sends a gift code to the gift server over HTTP and passes the reply
 * text to GiftManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GiftWebManager : MonoBehaviour {
    public static GiftWebManager instance;

    void Awake() {
        if (instance == null) {
            DontDestroyOnLoad(this.gameObject);
            instance = this;
        } else if (instance != this) {
            Destroy(this.gameObject);
        }
    }

    public void useGift(string code) {

        // A null code is sent as empty, the code is URL-escaped, and the app version is appended.
        WWW www = new WWW("http://gift-server.example/use-gift?code="+ WWW.EscapeURL(code ?? "") + "&version="+  Application.version);
        StartCoroutine(useGiftIE(www));

    }

    private IEnumerator useGiftIE(WWW www) {
        yield return www;

        // Any network error is passed on as "-2" so GiftManager shows the server-error message.
        if (www.error == null) {
            GiftManager.instance.increaseCoinIfCodeIsValid(www.text);
        } else {
            GiftManager.instance.increaseCoinIfCodeIsValid("-2");
            print("failed to use gift code!");
        }

    }
}

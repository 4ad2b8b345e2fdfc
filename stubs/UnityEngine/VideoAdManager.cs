// Stand-in for the video-ad network's manager: an ad is ready one game second after it is requested.
using System.Collections;
using UnityEngine;

public class VideoAdManager : MonoBehaviour
{
    public static VideoAdManager instance;
    public int adsShown;
    bool ready;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    public void requestVideoAd(string zoneId) => StartCoroutine(becomeReady());

    IEnumerator becomeReady()
    {
        yield return new WaitForSeconds(1f);
        ready = true;
    }

    public bool isVideoAdReady() => ready;
    public void setIsVideoAdReady(bool value) => ready = value;

    public void showAd()
    {
        adsShown++;
        ready = false;
    }
}

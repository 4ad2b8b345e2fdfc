/*
 * Flies a coin image on a UI canvas by tweening its anchoredPosition through iTween, which calls
 * updateOfMoveToCoinsPlace each frame. moveCoinsToTarget moves it in one second. reachedMiddle
 * waits one second, moves it in 0.8 seconds and then destroys it.
 */
using System.Collections;
using UnityEngine;

public class RecievingCoin : MonoBehaviour
{
    public Vector3 position;

    #region animate

    public void moveCoinsToTarget(Vector2 position, int i)
    {
        Vector2 currentPosition = GetComponent<RectTransform>().anchoredPosition;

        var animParams = new Hashtable();
        animParams.Add("islocal", true);
        animParams.Add("from", currentPosition);
        animParams.Add("to", position);
        animParams.Add("time", 1f);
        animParams.Add("onupdatetarget", gameObject);
        animParams.Add("onupdate", "updateOfMoveToCoinsPlace");
        iTween.ValueTo(gameObject, animParams);
    }

    /// <summary>
    /// The tween starts from wherever the coin sits when this is called, and the oncomplete
    /// callback reachedEnd destroys the coin when it arrives.
    /// </summary>
    public void reachedMiddle(Vector2 coinsReachPos)
    {
        Vector2 currentPosition = GetComponent<RectTransform>().anchoredPosition;

        var animParams = new Hashtable();
        animParams.Add("islocal", true);
        animParams.Add("time", 0.8f);
        animParams.Add("delay", 1f);
        animParams.Add("from", currentPosition);
        animParams.Add("to", coinsReachPos);
        animParams.Add("oncomplete", "reachedEnd");
        animParams.Add("onupdatetarget", gameObject);
        animParams.Add("onupdate", "updateOfMoveToCoinsPlace");
        iTween.ValueTo(gameObject, animParams);
    }

    public void updateOfMoveToCoinsPlace(Vector2 p)
    {
        GetComponent<RectTransform>().anchoredPosition = p;
    }

    public void updateOfFadeOut(float f)
    {
    }

    public void reachedEnd()
    {
        Destroy(gameObject);
    }

    #endregion
}

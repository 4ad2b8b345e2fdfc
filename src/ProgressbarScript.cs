/*
 * Animates a loading bar image and its percentage label. A coroutine creeps the fill by 1% every
 * 0.8–1.8 seconds until it reaches 70%, while setProgress jumps to fixed steps. Both share the
 * static currentAmount and counter, which keep their values across scene loads.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ProgressbarScript : MonoBehaviour
{
    public Image progressbarImage;

    private static int counter;
    private static float currentAmount;

    private void Start()
    {
        StartCoroutine(increaseProgressByOne());
    }

    IEnumerator increaseProgressByOne()
    {
        while (currentAmount<0.7f)
        {
            updateOfProgressbar(currentAmount + 0.01f);
            yield return new WaitForSeconds(Random.Range(0.8f,1.8f));
        }
    }

    public void setProgress(float amount, bool isLast = false)
    {
        // The target comes from the call count before it increments, so the first call aims at 0
        // and the third at 2/6 ≈ 0.33. Passing amount 5 fills the bar completely.
        var targetAmount = counter / 6f;
        if (amount == 5f)
            targetAmount = 1f;
        var animParams = new Hashtable();
        animParams.Add("from", currentAmount);
        animParams.Add("to", targetAmount);
        animParams.Add("time", 1f);
        animParams.Add("onupdatetarget", gameObject);
        animParams.Add("onupdate", "updateOfProgressbar");
        iTween.ValueTo(gameObject, animParams);
        counter++;
    }

    public void updateOfProgressbar(float amount)
    {
        currentAmount = amount;
        progressbarImage.fillAmount = amount;
        // The first child's Text shows the fill as a whole percent, e.g. 0.456 shows "46%".
        progressbarImage.transform.GetChild(0).GetComponent<Text>().text = (progressbarImage.fillAmount * 100).ToString("0") + "%";
    }
}

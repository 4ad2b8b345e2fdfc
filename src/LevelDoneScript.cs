/*
 * Plays the level-complete effects: firecrackers scaled to the camera size, timed sounds and a
 * delayed light animation. A reward tag is added when the static flag says the level has not yet
 * been rewarded. Sounds come from this object's AudioSource components by position and play only
 * while sound effects are on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelDoneScript : MonoBehaviour
{
   
    public static bool isLevelNotRewarded;

    public void bringInFireCrackers()
    {
        // Scale follows the orthographic size relative to 10, so a size of 5 gives 0.5. The last
        // child and its first two children are scaled before the last child is shown.
        float scale = Camera.main.orthographicSize/10;
        
        transform.GetChild(transform.childCount-1).GetComponent<RectTransform>().localScale = new Vector3(scale, scale, scale);
        transform.GetChild(transform.childCount-1).GetChild(0).GetComponent<RectTransform>().localScale = new Vector3(scale, scale, scale);
        transform.GetChild(transform.childCount-1).GetChild(1).GetComponent<RectTransform>().localScale = new Vector3(scale, scale, scale);
        transform.GetChild(transform.childCount-1).gameObject.SetActive(true);
        StartCoroutine(showRotatingLights());
        StartCoroutine(playFirecrackersSound());
    }

    /// <summary>
    /// After one second, three whoosh-and-puff pairs start 0.3 s apart; each pair plays source 0,
    /// then source 1 0.7 s later.
    /// </summary>
    IEnumerator playFirecrackersSound()
    {
        if (SettingManager.instance.getSfx()){
            yield return new WaitForSeconds(1);
            StartCoroutine(playWhooshAndPuff());

            yield return new WaitForSeconds(0.3f);

            StartCoroutine(playWhooshAndPuff());

            yield return new WaitForSeconds(0.3f);

            StartCoroutine(playWhooshAndPuff());

            yield return new WaitForSeconds(0.3f);
        }
    }

    IEnumerator playWhooshAndPuff()
    {
        if (SettingManager.instance.getSfx()){
            GetComponents<AudioSource>()[0].Play();
            
            yield return new WaitForSeconds(0.7f);

            GetComponents<AudioSource>()[1].Play();
        }

    }

    IEnumerator showRotatingLights()
    {
        yield return new WaitForSeconds(2);

        GetComponent<Animator>().Play("LevelDoneRotatingLightsStart");
    }

    public void playNeedleSound()
    {

        if (!SettingManager.instance.getSfx()){
            return;
        }
        
        // Sources 2 and 3 are the needle sounds, so the object needs at least four AudioSources.
        GetComponents<AudioSource>()[2].Play();
    }

    public void playNeedleStart()
    {
        if (!SettingManager.instance.getSfx()){
            return;
        }
        GetComponents<AudioSource>()[3].Play();
    }

    public void bringInTag()
    {
        if (isLevelNotRewarded)
        {
            // Child 5 is the tag; its first child's Text shows the current hint pack's level solve
            // prize.
            transform.GetChild(5).gameObject.SetActive(true);
            transform.GetChild(5).transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = "+" + EconomyInitializer.instance.currentHintPack.levelSolvePrize;
        }
    }
}

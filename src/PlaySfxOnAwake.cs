/*
 * Plays the attached AudioSource each time the object is enabled, if sound effects are on and
 * dontPlayOnAwake is false.
 */
using UnityEngine;

public class PlaySfxOnAwake : MonoBehaviour
{
    [HideInInspector] public bool dontPlayOnAwake;

    private void OnEnable()
    {
        if (SettingManager.instance.getSfx() && !dontPlayOnAwake)
        {
            GetComponent<AudioSource>().Play();
        }
    }
}

/*
 * Keeps one music player alive across scene loads and switches its AudioSource between the main
 * menu clip and the gameplay clip, applying the music setting again after each switch.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    public AudioClip gamePlayClip;
    public AudioClip mainMenuClip;

    public static MusicManager instance;
    /// <summary>
    /// The first instance is kept across scene loads and becomes the shared instance; any later
    /// copy destroys its own object.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
        }
        else
        if (instance != this)
        {
            Destroy(gameObject);
        }
    }
    public void startGamePlayMusic()
    {
        // The switch happens only while the main menu clip is the current clip, so repeated calls
        // during gameplay do not restart the track.
        if (!GetComponent<AudioSource>().clip.Equals(mainMenuClip))
        {
            return;
        }
        GetComponent<AudioSource>().clip = gamePlayClip;
        GetComponent<AudioSource>().volume = 0.4f;
        GetComponent<AudioSource>().Play();
        // Mute is cleared and then set again if SettingManager reports music off, so the new clip
        // ends up matching the setting.
        GetComponent<AudioSource>().mute = false;

        if (!SettingManager.instance.getMusic())
        {
            GetComponent<AudioSource>().mute = true;
        }
    }
    public void startMainMenuMusic()
    {

        if (!GetComponent<AudioSource>().clip.Equals(gamePlayClip))
        {
            return;
        }
        GetComponent<AudioSource>().mute = false;

        GetComponent<AudioSource>().clip = mainMenuClip;
        GetComponent<AudioSource>().volume = 0.8f;
        GetComponent<AudioSource>().Play();
        GetComponent<AudioSource>().mute = false;
        if (!SettingManager.instance.getMusic())
        {
            GetComponent<AudioSource>().mute = true;
        }

    }

    public void muteOrUnmuteMusic(bool f)
    {
        GetComponent<AudioSource>().mute = f;
    }
}

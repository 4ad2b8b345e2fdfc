using UnityEngine;

/// <summary>
/// Singleton for the music and sound effect switches, which are kept in the player data.
/// </summary>
public class SettingManager : MonoBehaviour {

    public static SettingManager instance;
    private bool musicSwitchApplied;

    void Awake() {
        if (instance == null) {
            DontDestroyOnLoad(gameObject);
            instance = this;
        } else if (instance != this) {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// The music already playing follows the saved switch as soon as the player data is loaded.
    /// </summary>
    void Update() {
        if (!musicSwitchApplied && GameData.instance != null) {
            MusicManager.instance.muteOrUnmuteMusic(!getMusic());
            musicSwitchApplied = true;
        }
    }

    public bool getMusic() {
        return GameData.instance.PlayerData.music;
    }

    public bool getSfx() {
        return GameData.instance.PlayerData.sounds;
    }

    /// <summary>
    /// Returns the new state; the music is muted while it is off.
    /// </summary>
    public bool switchMusic() {
        bool music = !getMusic();
        GameData.instance.setMusic(music);
        MusicManager.instance.muteOrUnmuteMusic(!music);
        return music;
    }

    public bool switchSfx() {
        bool sounds = !getSfx();
        GameData.instance.setSounds(sounds);
        return sounds;
    }
}

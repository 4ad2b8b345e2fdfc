using UnityEngine;

/// <summary>
/// Singleton that plays the game's sound effects, only while they are switched on.
/// </summary>
public class SoundEffectManager : MonoBehaviour {

    public AudioClip coinBirthClip;
    public AudioClip cardsAppearanceClip;
    public AudioClip putBlockClip;
    public AudioClip pickBlockClip;
    /// <summary>
    /// One clip per answer found before, the last one repeating for later answers.
    /// </summary>
    public AudioClip[] answerFoundClips;
    public AudioClip levelDoneClip;
    public AudioClip wrongAlphabetClip;

    public static SoundEffectManager instance;

    void Awake() {
        if (instance == null) {
            DontDestroyOnLoad(gameObject);
            instance = this;
        } else if (instance != this) {
            Destroy(gameObject);
        }
    }

    private void play(AudioClip clip) {
        if (SettingManager.instance.getSfx()) {
            GetComponent<AudioSource>().PlayOneShot(clip);
        }
    }

    public void playCoinBirth() {
        play(coinBirthClip);
    }

    public void playCardsAppearance() {
        play(cardsAppearanceClip);
    }

    public void playPutBlock() {
        play(putBlockClip);
    }

    public void playpickBlock() {
        play(pickBlockClip);
    }

    public void playAnswerFound(int foundBefore) {
        play(answerFoundClips[Mathf.Min(foundBefore, answerFoundClips.Length - 1)]);
    }

    public void playLevelDoneSound() {
        play(levelDoneClip);
    }

    public void playWrongAlpbabet() {
        play(wrongAlphabetClip);
    }
}

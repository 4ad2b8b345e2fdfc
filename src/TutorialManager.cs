using UnityEngine;

/// <summary>
/// Guides the tutorial's drags: each light shows the piece, by attachCode, that its step wants. The
/// right piece dropped moves on to the next light; once every light is done any piece is right.
/// </summary>
public class TutorialManager : MonoBehaviour {

    public static Vector3 positionBeforeDrag = new Vector3(10000, 10000);
    public int currentPlayingLight;
    public TutorialLight[] tuts;

    void Start() {
        positionBeforeDrag = new Vector3(10000, 10000);
        currentPlayingLight = 0;
    }

    public void playTutorialAnimation() {
        for (int i = 0; i < tuts.Length; i++) {
            tuts[i].light.SetActive(i == currentPlayingLight);
        }
    }

    public bool isCorrectBlockPickedUp(int attachCode, bool released = false) {
        if (currentPlayingLight >= tuts.Length) {
            return true;
        }
        if (tuts[currentPlayingLight].attachCode != attachCode) {
            return false;
        }
        if (released) {
            tuts[currentPlayingLight].light.SetActive(false);
            currentPlayingLight++;
        }
        return true;
    }
}

[System.Serializable]
public class TutorialLight {
    public int attachCode;
    public GameObject light;
}

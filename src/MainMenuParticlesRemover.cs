/*
 * Moves the main menu's particle renderer to the Default sorting layer while this object is
 * enabled, and back to GameplayUI when it is disabled.
 */
using UnityEngine;

public class MainMenuParticlesRemover : MonoBehaviour
{

    void OnEnable()
    {
        var mm = FindObjectOfType<UiManager_MainMenu>();
        if (mm != null)
        {
            mm.mainMenuParticles.GetComponent<Renderer>().sortingLayerName = "Default";

        }
    }

    void OnDisable()
    {


        var mm = FindObjectOfType<UiManager_MainMenu>();
        if (mm != null)
        {
            mm.mainMenuParticles.GetComponent<Renderer>().sortingLayerName = "GameplayUI";

        }
    }
}

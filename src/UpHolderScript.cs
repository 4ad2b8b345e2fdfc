/*
 * Forwards the animation-end call to the tutorial, advancing it one step.
 */
using UnityEngine;

public class UpHolderScript : MonoBehaviour
{

    public UIManager_Tutorial uiManager_TutorialIns;
  
    public void upHolderAnimationEnded()
    {
        uiManager_TutorialIns.tutorialOkClicked();
    }

    void OnMouseDown()
    {
       
    }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The shop panel of a scene and the back stack: panels with PanelBackStack push themselves when
/// they open, and the back stack closes the newest one still open.
/// </summary>
public class UIManager_Base : MonoBehaviour {

    public GameObject shopPanel;

    private static List<GameObject> backStack = new List<GameObject>();

    public static void pushInBackStack(GameObject panel) {
        backStack.Remove(panel);
        backStack.Add(panel);
    }

    /// <summary>
    /// Panels that were closed or destroyed meanwhile are skipped.
    /// </summary>
    public static void popInBackStack() {
        while (backStack.Count > 0) {
            GameObject panel = backStack[backStack.Count - 1];
            backStack.RemoveAt(backStack.Count - 1);
            if (panel != null && panel.activeSelf) {
                panel.SetActive(false);
                return;
            }
        }
    }

    public void closePanelByBackStack() {
        popInBackStack();
    }

    public void shopButtonClicked() {
        shopPanel.SetActive(true);
    }
}

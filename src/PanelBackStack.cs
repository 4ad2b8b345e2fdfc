/*
 * Registers its panel with UIManager_Base's back stack each time the panel is enabled.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PanelBackStack : MonoBehaviour
{
    public PanelBackStack()
    {
    }

    private void OnEnable()
    {
        UIManager_Base.pushInBackStack(gameObject);
    }

    private void OnDisable()
    {
    }
}

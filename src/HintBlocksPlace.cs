/*
 * Keeps a static flag for whether the hint block area is showing; HintButtonScript places its
 * button by it.
 */
using UnityEngine;

public class HintBlocksPlace : MonoBehaviour {
    public static bool isOn;

    public HintBlocksPlace() {
    }

    public void disableThis() {
        isOn = false;
        gameObject.SetActive(false);
    }

    public void shown() {
        isOn = true;
    }
}

/*
 * Records the latest mouse or touch event on this collider as a TouchState. The value stays set
 * until another event arrives or MyDrag resets it to none.
 */
using UnityEngine;

public class MySelect : MonoBehaviour
{
    public enum TouchState
    {
        down,
        up,
        drag,
        none
    }

    public TouchState touchState;

    private void OnMouseDown()
    {
        touchState = TouchState.down;
    }

    private void OnMouseUp()
    {
        touchState = TouchState.up;
    }

    private void OnMouseDrag()
    {
        touchState = TouchState.drag;
    }
}

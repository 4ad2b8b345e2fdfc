using UnityEngine;

/// <summary>
/// A block's shadow sprite, shown only while its piece is held.
/// </summary>
public class Shadow : MonoBehaviour {

    public void turnOnOrOff(bool b) {
        GetComponent<SpriteRenderer>().enabled = b;
    }
}

using System.Collections;
using UnityEngine;

/// <summary>
/// A light that travels from a hint box to its block, gives the block the hint colour and goes away.
/// </summary>
public class HintLightScript : MonoBehaviour {

    public float travelTime = 0.5f;
    public Color hintColor = new Color32(251, 174, 23, 255);

    public void moveHintLightToBlock(Block block, Vector3 from, Vector3 to) {
        transform.position = from;
        StartCoroutine(moveHintLightToBlockIE(block, from, to));
    }

    IEnumerator moveHintLightToBlockIE(Block block, Vector3 from, Vector3 to) {
        float t = 0;
        while (t < 1) {
            t += Time.deltaTime / travelTime;
            transform.position = Vector3.Lerp(from, to, t);
            yield return null;
        }
        if (block != null) {
            block.changeColorToHint(hintColor);
        }
        Destroy(gameObject);
    }
}

/*
 * Component describing one letter block of a hinted answer: its code, sprite, color and owning
 * group; showHintBlock paints it only once that group is marked shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class HintBlock : MonoBehaviour {
    private int blockCode;
    private Sprite sprite;
    private Color color;
    private HintBlockGroup hintBlockGroup;
    private Transform hintBlockTransform;

    /// <summary>
    /// Sets state through the properties; HintHandler creates these with new, passing Color.white.
    /// </summary>
    public HintBlock(int blockCode, Sprite sprite, Color color, HintBlockGroup hintBlockGroup) {
        this.BlockCode = blockCode;
        this.Sprite = sprite;
        this.Color = color;
        this.HintBlockGroup = hintBlockGroup;

    }

    /// <summary>
    /// While the group's Show is false nothing changes; once shown, the first child's Image gets
    /// the sprite tinted white and this object's Image takes the stored color.
    /// </summary>
    public void showHintBlock() {
        if (hintBlockGroup.Show) {

            transform.GetChild(0).gameObject.GetComponent<Image>().sprite = Sprite;
            transform.GetChild(0).gameObject.GetComponent<Image>().color = UnityEngine.Color.white;
            GetComponent<Image>().color = color;
        }

    }

    public int BlockCode {
        get {
            return blockCode;
        }

        set {
            blockCode = value;
        }
    }

    public Sprite Sprite {
        get {
            return sprite;
        }

        set {
            sprite = value;
        }
    }

    public Color Color {
        get {
            return color;
        }

        set {
            color = value;
        }
    }

    public HintBlockGroup HintBlockGroup {
        get {
            return hintBlockGroup;
        }

        set {
            hintBlockGroup = value;
        }
    }

    public Transform HintBlockTransform {
        get {
            return hintBlockTransform;
        }

        set {
            hintBlockTransform = value;
        }
    }
}

// Stand-in for the engine's UI package: Text, Image, Button (with its click event), ScrollRect, layout.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke()
        {
            foreach (var l in listeners.ToArray()) Engine.Guard(() => l());
        }
    }
}

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public virtual string text { get; set; } = "";
        public Color color = Color.black;
        public TextAnchor alignment;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public float fillAmount = 1f;
        /// <summary>
        /// The body is empty here, while Unity's Image.SetNativeSize resizes its RectTransform to
        /// the sprite's pixel size.
        /// </summary>
        public void SetNativeSize() { }
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public bool interactable = true;

        internal override void ResetForClone(GameObject go)
        {
            base.ResetForClone(go);
            onClick = new ButtonClickedEvent();
        }
    }

    public class ScrollRect : Behaviour
    {
        public float verticalNormalizedPosition = 1f;
    }

    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
    }

    public class VerticalLayoutGroup : Behaviour
    {
        public RectOffset padding = new RectOffset();
    }
}

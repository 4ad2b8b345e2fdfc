// Stand-in for the engine's components: Component, Behaviour, Transform and RectTransform.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject _go;
        internal long seq = Engine.NextSeq();
        internal bool awoken, live, started;

        public GameObject gameObject => _go;
        public Transform transform => _go?.transform;
        public override string name { get => _go?.name; set { if (_go != null) _go.name = value; } }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

        internal virtual void ResetForClone(GameObject go)
        {
            _go = go; seq = Engine.NextSeq(); awoken = live = started = false; destroyed = false;
        }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set { if (_enabled == value) return; _enabled = value; if (_go != null) Engine.Refresh(this); }
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Vector3 position
        {
            // Only the parents' positions are added up here, while Unity also applies each
            // parent's rotation and scale.
            get => _parent == null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent == null ? value : value - _parent.position;
        }
        public Transform parent { get => _parent; set => SetParent(value); }
        public Transform root => _parent == null ? this : _parent.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == _parent) return;
            var world = position;
            _parent?.children.Remove(this);
            _parent = p;
            p?.children.Add(this);
            if (worldPositionStays) position = world;
            Engine.RefreshTree(gameObject);
        }

        public IEnumerator GetEnumerator() => new List<Transform>(children).GetEnumerator();

        internal override void ResetForClone(GameObject go)
        {
            base.ResetForClone(go);
            children = new List<Transform>();
            _parent = null;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
        /// <summary>
        /// The rect is always centred, with sizeDelta as its size, while in Unity it depends on the
        /// pivot and the anchors.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }
}

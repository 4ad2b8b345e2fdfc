// Stand-in for the engine's scene-graph node: a named object holding components, active or not.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool activeSelfField = true;
        internal bool assetRoot, dontDestroy;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { AddInternal(new Transform()); }
        internal GameObject(string name, bool unused) { this.name = name; Engine.objects.Add(this); }

        public Transform transform => (Transform)comps[0];
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfField;
        public bool activeInHierarchy => activeSelfField && (transform._parent == null || transform._parent.gameObject.activeInHierarchy);
        internal bool IsAsset => transform.root.gameObject.assetRoot;

        /// <summary>
        /// Only a whole name matches here, while Unity also accepts a path through the hierarchy
        /// such as "Parent/Child".
        /// </summary>
        public static GameObject Find(string name) =>
            Engine.objects.FirstOrDefault(g => !g.destroyed && g.name == name && !g.IsAsset && g.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            activeSelfField = value;
            Engine.RefreshTree(this);
        }

        public T GetComponent<T>() => (T)(object)comps.FirstOrDefault(c => c is T);
        public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default;
            var own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in transform.children)
            {
                var found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }

        // AddComponent<RectTransform>() replaces the plain Transform, keeping parent, children and values.
        public T AddComponent<T>() where T : Component
        {
            if (typeof(T) == typeof(RectTransform))
            {
                var old = transform;
                if (old is RectTransform) return (T)(Component)old;
                var rt = new RectTransform { _parent = old._parent, localPosition = old.localPosition, localScale = old.localScale };
                rt.children.AddRange(old.children);
                foreach (var ch in rt.children) ch._parent = rt;
                if (old._parent != null) old._parent.children[old._parent.children.IndexOf(old)] = rt;
                rt._go = this;
                comps[0] = rt;
                old.destroyed = true;
                return (T)(Component)rt;
            }
            var c = (T)Create(typeof(T));
            AddInternal(c);
            Engine.Refresh(c);
            return c;
        }

        // As the engine does, a script that declares only constructors with parameters is made without
        // them; the constructor of its nearest parameterless base still runs.
        static object Create(Type type)
        {
            const BindingFlags any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            if (type.GetConstructor(any, Type.EmptyTypes) != null) return Activator.CreateInstance(type, true);
            var c = RuntimeHelpers.GetUninitializedObject(type);
            var baseType = type.BaseType;
            while (baseType.GetConstructor(any, Type.EmptyTypes) == null) baseType = baseType.BaseType;
            baseType.GetConstructor(any, Type.EmptyTypes).Invoke(c, null);
            return c;
        }

        void AddInternal(Component c)
        {
            c._go = this;
            comps.Add(c);
        }
    }
}

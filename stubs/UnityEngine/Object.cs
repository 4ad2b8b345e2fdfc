// Stand-in for the engine's base object: identity, destroyed-means-null, Instantiate, Destroy, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Base identity for engine objects. A destroyed object compares equal to null and converts to
    /// false, and Destroy only queues the object for the engine loop to flush. Instantiate copies a
    /// whole hierarchy with engine messages suppressed, then refreshes the copy so Awake and
    /// OnEnable run once all references are remapped. FindObjectsOfType scans only live, non-asset,
    /// active objects.
    /// </summary>
    public class Object
    {
        internal bool destroyed;
        string _name = "";

        public virtual string name { get => _name; set => _name = value; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : (other == null && IsNull(this));
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static T Instantiate<T>(T original) where T : Object => Cloner.Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Cloner.Clone(original, parent);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Engine.pendingDestroys.Add((obj, Engine.time + t));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            go.transform.root.gameObject.dontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var result = new List<T>();
            foreach (var go in Engine.objects.ToArray())
            {
                if (go.destroyed || go.IsAsset || !go.activeInHierarchy) continue;
                if (go is T g) { result.Add(g); continue; }
                foreach (var c in go.comps) if (c is T t) result.Add(t);
            }
            return result.ToArray();
        }
    }

    // Whole-hierarchy copy for Instantiate: components are memberwise copies whose references into the
    // original hierarchy are remapped to the copy; lists and arrays are copied.
    static class Cloner
    {
        public static T Clone<T>(T original, Transform parent) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.name = original.name + "(Clone)";
                return (T)copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            Engine.suppress++;
            GameObject root;
            try
            {
                root = CopyTree(srcGo, map);
                foreach (var pair in map.ToArray())
                    if (pair.Value is Component c) Remap(c, map);
                root.name = srcGo.name + "(Clone)";
                if (parent != null) root.transform.SetParent(parent, false);
                else root.transform.localPosition = srcGo.transform.position;
            }
            finally { Engine.suppress--; }
            Engine.RefreshTree(root);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, false) { activeSelfField = src.activeSelfField };
            map[src] = go;
            foreach (var c in src.comps)
            {
                // Every field is copied here, serialized or not, whereas Unity's Instantiate
                // carries over only serialized fields, so private unserialized fields start at
                // their defaults there.
                var copy = (Component)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, null);
                copy.ResetForClone(go);
                go.comps.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.children)
            {
                var cgo = CopyTree(child.gameObject, map);
                cgo.transform._parent = go.transform;
                go.transform.children.Add(cgo.transform);
            }
            return go;
        }

        static void Remap(Component c, Dictionary<object, object> map)
        {
            for (var t = c.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.DeclaringType == typeof(Component) || f.DeclaringType == typeof(Transform)) continue;
                    var v = f.GetValue(c);
                    if (v == null) continue;
                    if (v is Object o) { if (map.TryGetValue(o, out var m)) f.SetValue(c, m); }
                    else if (v is Delegate d) f.SetValue(c, RemapDelegate(d, map));
                    else if (v is Array arr && !f.FieldType.IsValueType)
                    {
                        var copy = (Array)arr.Clone();
                        for (int i = 0; i < copy.Length; i++) copy.SetValue(RemapItem(copy.GetValue(i), map), i);
                        f.SetValue(c, copy);
                    }
                    else if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
                    {
                        var copy = (IList)Activator.CreateInstance(v.GetType());
                        foreach (var item in list) copy.Add(RemapItem(item, map));
                        f.SetValue(c, copy);
                    }
                }
            }
        }

        static object RemapItem(object item, Dictionary<object, object> map)
        {
            if (item is Object o && map.TryGetValue(o, out var m)) return m;
            if (item is Animator.StateEvent e) return new Animator.StateEvent { state = e.state, delay = e.delay, action = (Action)RemapDelegate(e.action, map) };
            return item;
        }

        static Delegate RemapDelegate(Delegate d, Dictionary<object, object> map)
        {
            if (d == null || d.Target == null || !map.TryGetValue(d.Target, out var target) || d.GetInvocationList().Length != 1) return d;
            return Delegate.CreateDelegate(d.GetType(), target, d.Method);
        }
    }
}

// Stand-in for the iTween plug-in: linear MoveTo and ValueTo tweens advanced with game time in the frame
// loop; onupdate/oncomplete are method names sent to the target object's scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class iTween
{
    internal static readonly List<iTween> tweens = new List<iTween>();

    GameObject owner, updateTarget, completeTarget;
    string onUpdate, onComplete;
    object from, to;
    bool move;
    float duration, delay, elapsed;

    /// <summary>
    /// The object moves at a constant speed in a straight line, while iTween's MoveTo eases with
    /// easeOutExpo unless told otherwise.
    /// </summary>
    public static void MoveTo(GameObject target, Vector3 position, float time) =>
        tweens.Add(new iTween { owner = target, move = true, to = position, duration = time, completeTarget = target });

    /// <summary>
    /// Only from, to, time, delay and the onupdate and oncomplete names and targets are read. Other
    /// keys such as easetype are ignored here, while iTween applies them.
    /// </summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        T Get<T>(string key, T fallback) => args.ContainsKey(key) && args[key] != null ? (T)args[key] : fallback;
        tweens.Add(new iTween
        {
            owner = target,
            from = args["from"],
            to = args["to"],
            duration = Convert.ToSingle(Get<object>("time", 1f)),
            delay = Convert.ToSingle(Get<object>("delay", 0f)),
            onUpdate = Get<string>("onupdate", null),
            onComplete = Get<string>("oncomplete", null),
            updateTarget = Get("onupdatetarget", target),
            completeTarget = Get("oncompletetarget", target),
        });
    }

    internal static void Advance()
    {
        foreach (var t in tweens.ToArray())
        {
            if (!t.owner) { tweens.Remove(t); continue; }
            if (!t.owner.activeInHierarchy) continue;
            if (t.delay > 0) { t.delay -= Time.deltaTime; if (t.delay > 1e-6f) continue; t.delay = 0; continue; }
            if (t.move && t.from == null) t.from = t.owner.transform.position;
            t.elapsed += Time.deltaTime;
            float k = t.duration <= 0 ? 1f : Mathf.Clamp(t.elapsed / t.duration, 0f, 1f);
            if (k > 1f - 1e-5f) k = 1f;
            var value = Lerp(t.from, t.to, k);
            if (t.move) t.owner.transform.position = (Vector3)value;
            else if (t.onUpdate != null) Send(t.updateTarget, t.onUpdate, value);
            if (k < 1f) continue;
            tweens.Remove(t);
            if (t.onComplete != null) Send(t.completeTarget, t.onComplete, null);
        }
    }

    static object Lerp(object a, object b, float k)
    {
        switch (b)
        {
            case Vector3 v3: return Vector3.Lerp(ToV3(a), v3, k);
            case Vector2 v2: return (Vector2)Vector3.Lerp(ToV3(a), v2, k);
            default: float fa = Convert.ToSingle(a), fb = Convert.ToSingle(b); return fa + (fb - fa) * k;
        }
    }

    static Vector3 ToV3(object o) => o is Vector2 v2 ? (Vector3)v2 : (Vector3)o;

    static void Send(GameObject target, string method, object value)
    {
        if (!target) return;
        foreach (var mb in target.GetComponents<MonoBehaviour>())
        {
            for (var type = mb.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                var m = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == method && x.GetParameters().Length <= (value == null ? 0 : 1));
                if (m == null) continue;
                var ps = m.GetParameters();
                object[] args = ps.Length == 0 ? null : new[] { ConvertTo(value, ps[0].ParameterType) };
                try { m.Invoke(mb, args); } catch (Exception e) { Engine.ReportException(e); }
                break;
            }
        }
    }

    static object ConvertTo(object v, Type t)
    {
        if (v == null || t.IsInstanceOfType(v)) return v;
        if (t == typeof(Vector2) && v is Vector3 v3) return (Vector2)v3;
        if (t == typeof(Vector3) && v is Vector2 v2) return (Vector3)v2;
        return System.Convert.ChangeType(v, t);
    }
}

// Stand-in for the engine's bridge to the phone's Java classes: every call is recorded, nothing runs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public static readonly List<string> calls = new List<string>();
        public readonly string className;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        protected void Record(string member, object[] args) =>
            calls.Add(className + "." + member + "(" + string.Join(", ", (args ?? new object[0]).Select(a => a is AndroidJavaObject o ? o.className : a?.ToString() ?? "null")) + ")");

        static T Result<T>(string name)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(name);
            if (typeof(T) == typeof(string)) return (T)(object)name;
            return default;
        }

        public void Call(string methodName, params object[] args) => Record(methodName, args);
        public T Call<T>(string methodName, params object[] args) { Record(methodName, args); return Result<T>(methodName); }
        public T CallStatic<T>(string methodName, params object[] args) { Record(methodName, args); return Result<T>(methodName); }
        public T GetStatic<T>(string fieldName) { calls.Add(className + "." + fieldName); return Result<T>(fieldName); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

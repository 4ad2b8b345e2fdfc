// Stand-in for the engine's bridge to the phone's Java classes: every call is recorded, nothing runs;
// what the phone is asked to open (startActivity) is also written to the game log, one line each.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public static readonly List<string> calls = new List<string>();
        public readonly string className;
        readonly List<string> own = new List<string>(); // this object's own calls, for the log line

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        protected void Record(string member, object[] args)
        {
            args = args ?? new object[0];
            calls.Add(className + "." + member + "(" + string.Join(", ", args.Select(a => a is AndroidJavaObject o ? o.className : a?.ToString() ?? "null")) + ")");
            own.Add(member + "(" + string.Join(", ", args.Select(Describe)) + ")");
            if (member == "startActivity") Console.Error.WriteLine("[phone] startActivity " + Describe(args[0]).Replace("\n", "\\n"));
        }

        static string Describe(object a) =>
            a is AndroidJavaObject o ? string.Join(" ", new[] { o.className }.Concat(o.own)) : a?.ToString() ?? "null";

        // An object handed back by a call carries that call's arguments (the intent in a chooser).
        static T Result<T>(string name, params object[] args)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                var result = new AndroidJavaObject(name);
                result.own.AddRange(args.Select(Describe));
                return (T)(object)result;
            }
            if (typeof(T) == typeof(string)) return (T)(object)name;
            return default;
        }

        public void Call(string methodName, params object[] args) => Record(methodName, args);
        public T Call<T>(string methodName, params object[] args) { Record(methodName, args); return Result<T>(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { Record(methodName, args); return Result<T>(methodName, args); }
        public T GetStatic<T>(string fieldName) { calls.Add(className + "." + fieldName); return Result<T>(fieldName); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

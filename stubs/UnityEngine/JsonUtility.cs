// Stand-in for the engine's JSON serializer: public and [SerializeField] fields only, on Newtonsoft.Json.
// As on the engine, only an object is serialized: a bare array or list gives "{}" and is not read back.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Writes and reads the instance fields the resolver keeps, base-class fields first, and
    /// creates objects through a parameterless constructor or uninitialised. Unlike Unity, field
    /// types need no [Serializable] attribute, and dictionaries and null nested objects go through
    /// Newtonsoft as they are instead of being skipped or defaulted.
    /// </summary>
    public static class JsonUtility
    {
        sealed class FieldContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var members = new List<MemberInfo>();
                for (var t = objectType; t != null && t != typeof(object); t = t.BaseType)
                    members.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.Name.Contains('<')));
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var c = base.CreateObjectContract(objectType);
                c.OverrideCreator = null;
                c.CreatorParameters.Clear();
                var ctor = objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (ctor != null) c.DefaultCreator = () => ctor.Invoke(null);
                else if (!objectType.IsValueType) c.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
                c.DefaultCreatorNonPublic = false;
                return c;
            }
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            MissingMemberHandling = MissingMemberHandling.Ignore,
        };

        static bool IsCollection(Type type) => typeof(System.Collections.IEnumerable).IsAssignableFrom(type) && type != typeof(string);

        public static string ToJson(object obj) =>
            obj == null ? "" : IsCollection(obj.GetType()) ? "{}" : JsonConvert.SerializeObject(obj, settings);

        public static T FromJson<T>(string json)
        {
            if (IsCollection(typeof(T)))
                throw new ArgumentException("JSON must represent an object type.");
            try { return JsonConvert.DeserializeObject<T>(json, settings); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
        }
    }
}

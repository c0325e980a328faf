// Stand-in for the Unity engine: Resources, assets and JsonUtility.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public sealed class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
        public override string ToString() => text;
    }

    /// <summary>Missing art: a blank placeholder named after its path.</summary>
    public sealed class Sprite : Object { }

    public sealed class AudioClip : Object { }

    public sealed class Material : Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        /// <summary>
        /// Values are only stored and never read, unlike Unity, where they change how the material
        /// renders.
        /// </summary>
        public void SetFloat(string name, float value) => values[name] = value;
        public void SetVector(string name, Vector4 value) => values[name] = value;
    }

    public static class Resources
    {
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<(Type, string), Object> loaded = new Dictionary<(Type, string), Object>();

        /// <summary>The host registers the prefabs whose game components the code reads.</summary>
        public static void Register(string path, GameObject prefab) => prefabs[path] = prefab;

        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(TextAsset))
            {
                var file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
                // Only .json and .txt files are found, unlike Unity, whose TextAssets also come
                // from .bytes, .csv, .xml and other extensions.
                foreach (var ext in new[] { ".json", ".txt" })
                    if (File.Exists(file + ext)) return (T)(Object)new TextAsset(File.ReadAllText(file + ext));
                return null;
            }
            if (typeof(T) == typeof(GameObject) && prefabs.TryGetValue(path, out var prefab)) return (T)(Object)prefab;
            // A path with nothing registered gives a blank object named after its last segment,
            // cached per type and path, unlike Unity, which returns null.
            if (!loaded.TryGetValue((typeof(T), path), out var obj))
            {
                string name = path.Substring(path.LastIndexOf('/') + 1);
                obj = typeof(T) == typeof(GameObject) ? new GameObject(name, true) : (Object)Activator.CreateInstance(typeof(T), true);
                obj.name = name;
                loaded[(typeof(T), path)] = obj;
            }
            return (T)obj;
        }
    }

    /// <summary>Unity's rules on Newtonsoft.Json: fields only (public or [SerializeField]) of [Serializable] types, no
    /// properties or dictionaries, enums as numbers; a null string, list or object is written and read as an empty one.</summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new UnityFields(), ObjectCreationHandling = ObjectCreationHandling.Replace };

        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj, settings);

        public static T FromJson<T>(string json)
        {
            // Newtonsoft also reads a top-level array or primitive here, unlike Unity's
            // JsonUtility, which accepts only a JSON object.
            var obj = JsonConvert.DeserializeObject<T>(json, settings);
            FillEmpty(obj);
            return obj;
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))) return false;
            var t = f.FieldType;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) t = t.GetGenericArguments()[0];
            else if (t.IsArray) t = t.GetElementType();
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(IDictionary).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)) || t.Namespace == "UnityEngine" && t.IsValueType;
        }

        static IEnumerable<FieldInfo> Fields(Type t) => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(Serialized);

        static object Empty(Type t)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (!t.IsValueType && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return null;
        }

        static void FillEmpty(object obj)
        {
            if (obj == null || obj is string || obj.GetType().IsPrimitive) return;
            if (obj is IList list) { foreach (var item in list) FillEmpty(item); return; }
            foreach (var f in Fields(obj.GetType()))
            {
                var v = f.GetValue(obj);
                if (v == null) f.SetValue(obj, v = Empty(f.FieldType));
                if (!f.FieldType.IsValueType) FillEmpty(v);
            }
        }

        sealed class UnityFields : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType) => Fields(objectType).Cast<MemberInfo>().ToList();

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                p.ValueProvider = new EmptyForNull(p.ValueProvider, ((FieldInfo)member).FieldType);
                return p;
            }
        }

        sealed class EmptyForNull : IValueProvider
        {
            readonly IValueProvider inner;
            readonly Type type;
            public EmptyForNull(IValueProvider inner, Type type) { this.inner = inner; this.type = type; }
            public object GetValue(object target) => inner.GetValue(target) ?? Empty(type);
            public void SetValue(object target, object value) => inner.SetValue(target, value);
        }
    }
}

// Stand-in for Unity's Resources, TextAsset and ScriptableObject: assets are JSON files under <output>/Resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class ScriptableObject : Object
    {
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            return AssetLoader.Load(path, typeof(Object), false);
        }

        public static T Load<T>(string path) where T : Object
        {
            return AssetLoader.Load(path, typeof(T), false) as T;
        }
    }

    // Reads the Resources JSON form of the contract: prefabs, ScriptableObjects, text, placeholders.
    internal static class AssetLoader
    {
        const BindingFlags All = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly string root = Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        static readonly Dictionary<(Type, string), MemberInfo> members = new Dictionary<(Type, string), MemberInfo>();

        internal static Object Load(string path, Type type, bool warn)
        {
            if (typeof(Component).IsAssignableFrom(type))
            {
                return (Load(path, typeof(GameObject), warn) as GameObject)?.GetComponent(type);
            }
            string file = Path.Combine(root, path + ".json"), dir = Path.GetDirectoryName(file);
            file = File.Exists(file) ? file : Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            string text = file == null ? null : File.ReadAllText(file);
            if (type == typeof(Object) && text != null)
            {
                // A file of any extension whose text starts with "{" loads as a prefab, so through
                // this overload a JSON text file never becomes a TextAsset; Unity picks the type
                // from the asset itself.
                type = text.TrimStart().StartsWith("{") ? typeof(GameObject) : typeof(TextAsset);
            }
            string key = path + "|" + type.FullName;
            if (cache.TryGetValue(key, out Object asset))
            {
                return asset;
            }
            if (text == null && (type == typeof(Object) || type == typeof(GameObject) || type == typeof(TextAsset) || typeof(ScriptableObject).IsAssignableFrom(type)))
            {
                if (warn)
                {
                    Debug.LogWarning("Resources: no asset at " + path);
                }
                return null;
            }
            using (JsonDocument doc = type == typeof(GameObject) || typeof(ScriptableObject).IsAssignableFrom(type) ? JsonDocument.Parse(text) : null)
            {
                if (type == typeof(GameObject))
                {
                    return BuildPrefab(doc.RootElement, key);
                }
                // ScriptableObjects are built by plain construction with no Awake or OnEnable
                // call, both of which Unity makes when it loads one.
                asset = cache[key] = type == typeof(TextAsset) ? new TextAsset { text = text } : (Object)Serialization.Create(type);
                asset.name = Path.GetFileName(path);
                if (doc != null)
                {
                    Fill(asset, doc.RootElement, null);
                }
            }
            return asset;
        }

        // Builds the whole hierarchy first, then fills the fields, so "./path" references resolve.
        internal static GameObject BuildPrefab(JsonElement e, string key)
        {
            var fills = new List<(object, JsonElement)>();
            GameObject go = Build(e, null, fills);
            if (key != null)
            {
                cache[key] = go;
            }
            foreach (var (target, json) in fills)
            {
                Fill(target, json, go);
            }
            return go;
        }

        static GameObject Build(JsonElement e, Transform parent, List<(object, JsonElement)> fills)
        {
            var go = new GameObject(e.GetProperty("name").GetString(), true);
            go.transform.Attach(parent);
            JsonElement v = default;
            bool Has(string key) => e.TryGetProperty(key, out v);
            go.tag = Has("tag") ? v.GetString() : go.tag;
            go.SetActive(!Has("active") || v.GetBoolean());
            foreach (JsonElement c in Items(e, "components"))
            {
                string typeName = c.GetProperty("type").GetString();
                bool own = typeName == "Transform" || typeName == "RectTransform";
                Type type = own ? null : FindType(typeName);
                if (typeName == "RectTransform")
                {
                    go.MakeRect();
                }
                if (!own && type == null)
                {
                    Debug.LogWarning("Resources: unknown component " + typeName + " on " + go.name);
                    continue;
                }
                fills.Add((own ? go.transform : go.AddComponent(type), c));
            }
            Transform t = go.transform;
            t.localPosition = Has("position") ? (Vector3)Convert(v, typeof(Vector3), null) : t.localPosition;
            t.localRotation = !Has("rotation") ? t.localRotation : v.ValueKind == JsonValueKind.Number
                ? Quaternion.Euler(0, 0, v.GetSingle()) : Quaternion.Euler((Vector3)Convert(v, typeof(Vector3), null));
            t.localScale = Has("scale") ? (Vector3)Convert(v, typeof(Vector3), null) : t.localScale;
            foreach (JsonElement child in Items(e, "children"))
            {
                Build(child, go.transform, fills);
            }
            return go;
        }

        static IEnumerable<JsonElement> Items(JsonElement e, string name)
        {
            return e.TryGetProperty(name, out JsonElement v) ? v.EnumerateArray() : Enumerable.Empty<JsonElement>();
        }

        static Type FindType(string name)
        {
            if (types.TryGetValue(name, out Type type))
            {
                return type;
            }
            try
            {
                Assembly.Load("Assembly-CSharp");
            }
            catch (Exception)
            {
            }
            type = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a == typeof(Object).Assembly || a.GetReferencedAssemblies().Any(r => r.Name == "UnityEngine"))
                .SelectMany(a => a.GetTypes())
                .FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract);
            if (type != null)
            {
                types[name] = type;
            }
            return type;
        }

        // Fields by exact name (public or [SerializeField]), else a settable property of that name.
        static MemberInfo Member(Type type, string name)
        {
            if (!members.TryGetValue((type, name), out MemberInfo m))
            {
                var chain = new List<Type>();
                for (Type t = type; t != null; t = t.BaseType)
                {
                    chain.Add(t);
                }
                m = chain.Select(t => t.GetField(name, All)).FirstOrDefault(f => f != null && !f.IsStatic
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                    ?? (MemberInfo)chain.Select(t => t.GetProperty(name, All)).FirstOrDefault(p => p?.SetMethod != null);
                members[(type, name)] = m;
            }
            return m;
        }

        static void Fill(object target, JsonElement e, GameObject prefab)
        {
            Type type = target.GetType();
            foreach (JsonProperty p in e.EnumerateObject())
            {
                if (p.Value.ValueKind == JsonValueKind.Null || p.Name == "type" && target is Component)
                {
                    continue;
                }
                MemberInfo m = Member(type, p.Name);
                if (m == null)
                {
                    Debug.LogWarning("Resources: " + type.Name + " has no field " + p.Name);
                    continue;
                }
                Type ft = (m as FieldInfo)?.FieldType ?? ((PropertyInfo)m).PropertyType;
                object value = Convert(p.Value, ft, prefab);
                if (value != null)
                {
                    (m as FieldInfo)?.SetValue(target, value);
                    (m as PropertyInfo)?.SetValue(target, value);
                }
            }
            // As Unity's serializer does, serialized strings, arrays and lists are never null.
            foreach (FieldInfo f in Serialization.Chain(type).SelectMany(t => t.GetFields(All)).Where(f => Serialization.IsSerialized(f) && f.GetValue(target) == null))
            {
                Type ft = f.FieldType;
                // Only strings, arrays and lists get an empty value; a null field of a
                // serializable class stays null, where Unity's serializer creates an instance.
                f.SetValue(target, ft == typeof(string) ? "" : ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0)
                    : Serialization.IsList(ft) ? Serialization.Create(ft) : null);
            }
        }

        static object Convert(JsonElement v, Type t, GameObject prefab)
        {
            if (v.ValueKind == JsonValueKind.Null)
            {
                return null;
            }
            if (t == typeof(string))
            {
                return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            }
            if (t.IsEnum)
            {
                return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString()) : Enum.ToObject(t, v.GetInt64());
            }
            if (t == typeof(bool))
            {
                return v.GetBoolean();
            }
            if (t.IsPrimitive)
            {
                return System.Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
            }
            if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Color))
            {
                float[] f = v.EnumerateArray().Select(x => x.GetSingle()).Concat(new float[] { 0, 0, 0, 1 }).ToArray();
                return t == typeof(Vector2) ? new Vector2(f[0], f[1]) : t == typeof(Vector3) ? new Vector3(f[0], f[1], f[2])
                    : (object)new Color(f[0], f[1], f[2], v.GetArrayLength() > 3 ? f[3] : 1);
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                return Reference(v.GetString(), t, prefab);
            }
            if (t.IsArray || Serialization.IsList(t))
            {
                Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var list = (IList)Serialization.Create(typeof(List<>).MakeGenericType(et));
                foreach (JsonElement x in v.EnumerateArray())
                {
                    list.Add(Convert(x, et, prefab));
                }
                if (!t.IsArray)
                {
                    return list;
                }
                Array array = Array.CreateInstance(et, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            object o = Serialization.Create(t);
            Fill(o, v, prefab);
            return o;
        }

        // "Path/Name" is another asset; "./Child/Path" (or ".") is an object inside the same prefab.
        static Object Reference(string s, Type t, GameObject prefab)
        {
            if (string.IsNullOrEmpty(s))
            {
                return null;
            }
            if (s != "." && !s.StartsWith("./"))
            {
                return Load(s, t, true);
            }
            Transform tr = s == "." ? prefab?.transform : prefab?.transform.Find(s.Substring(2));
            Object found = tr == null ? null : t == typeof(GameObject) ? tr.go : tr.go.GetComponent(t);
            if (found == null)
            {
                Debug.LogWarning("Resources: nothing at " + s + " for a field of type " + t.Name);
            }
            return found;
        }
    }
}

// Stand-in for UnityEngine.Object: names, Unity's destroyed-is-null rules, Instantiate as a deep copy, Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public string name
        {
            get { return this is Component c ? c.gameObject.name : objectName; }
            set
            {
                if (this is Component c)
                {
                    c.gameObject.name = value;
                }
                else
                {
                    objectName = value;
                }
            }
        }

        static bool IsNull(Object o) => o is null || o.destroyed;

        public static bool operator ==(Object x, Object y) => IsNull(x) || IsNull(y) ? IsNull(x) && IsNull(y) : ReferenceEquals(x, y);
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object exists) => !IsNull(exists);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, default, default);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, default, default);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Clone(original, null, true, position, rotation);

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0);
        }

        public static void Destroy(Object obj, float t)
        {
            if (obj)
            {
                Engine.delayed.Add((obj, Time.now + t));
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj)
            {
                Engine.DestroyNow(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Any GameObject gets the keep flag, child or root, whereas Unity only keeps root
            // GameObjects and logs a warning for the others.
            if (go)
            {
                go.keep = true;
            }
        }

        public static T FindObjectOfType<T>() where T : Object => Engine.SceneComponents<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.SceneComponents<T>().ToArray();

        static Object Clone(Object original, Transform parent, bool place, Vector3 position, Quaternion rotation)
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            var map = new Dictionary<Object, Object>();
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source is null)
            {
                Object copy = (Object)Serialization.Create(original.GetType());
                // The copy keeps the original's name unchanged, where Unity's Instantiate appends
                // "(Clone)".
                copy.name = original.name;
                map[original] = copy;
                Serialization.CopyFields(original, copy, map, 0);
                return copy;
            }
            GameObject root = CopyTree(source, map);
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
            {
                Serialization.CopyFields(pair.Key, pair.Value, map, 0);
            }
            if (parent != null)
            {
                root.transform.Attach(parent);
            }
            if (place)
            {
                root.transform.position = position;
                root.transform.rotation = rotation;
            }
            Engine.AddToScene(root);
            return map[original];
        }

        // Builds the copied hierarchy as assets (no messages yet) with fresh component instances.
        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            // Every copied GameObject, the root included, takes its source's name as is; Unity
            // adds "(Clone)" to the root's name.
            var go = new GameObject(src.name, true) { tag = src.tag };
            go.SetActive(src.activeSelf);
            if (src.transform is RectTransform)
            {
                go.MakeRect();
            }
            Transform s = src.transform, d = go.transform;
            d.localPosition = s.localPosition;
            d.localRotation = s.localRotation;
            d.localScale = s.localScale;
            map[src] = go;
            map[s] = d;
            foreach (Component c in src.components.Skip(1).Where(c => !c.destroyed))
            {
                Component n = go.AddComponent(c.GetType());
                if (c is Behaviour b)
                {
                    ((Behaviour)n).enabledValue = b.enabledValue;
                }
                map[c] = n;
            }
            foreach (Transform child in s.children)
            {
                CopyTree(child.go, map).transform.Attach(d);
            }
            return go;
        }
    }

    // Unity's serialization rules, as Instantiate and the Resources loader use them.
    internal static class Serialization
    {
        const BindingFlags All = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly Assembly engine = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> copied = new Dictionary<Type, FieldInfo[]>();

        internal static object Create(Type t) =>
            t.IsValueType || t.GetConstructor(All & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        internal static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));

        // Types between the given one and the engine's own bases, most derived first.
        internal static IEnumerable<Type> Chain(Type type)
        {
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                yield return t;
            }
        }

        // Game fields follow Unity's rules; the stand-in's own types copy all their state but delegates.
        static FieldInfo[] Fields(Type type)
        {
            if (!copied.TryGetValue(type, out FieldInfo[] fields))
            {
                copied[type] = fields = Chain(type).SelectMany(t => t.GetFields(All))
                    .Where(f => !f.IsStatic && !f.IsDefined(typeof(NonSerializedAttribute), false) && !HasDelegate(f.FieldType)
                        && (f.DeclaringType.Assembly == engine || IsSerialized(f) && Serializable(f.FieldType)))
                    .ToArray();
            }
            return fields;
        }

        static bool HasDelegate(Type t) => typeof(Delegate).IsAssignableFrom(t)
            || t.IsArray && HasDelegate(t.GetElementType()) || t.IsGenericType && t.GetGenericArguments().Any(HasDelegate);

        internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static bool IsSystem(Type t) => (t.Namespace ?? "").StartsWith("System");

        static bool Serializable(Type t)
        {
            if (t.IsArray || IsList(t))
            {
                return Serializable(t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0]);
            }
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.Assembly == engine
                || !t.IsAbstract && !t.IsInterface && !IsSystem(t) && t.IsDefined(typeof(SerializableAttribute), false);
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in Fields(src.GetType()))
            {
                f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v is Object o)
            {
                return map.TryGetValue(o, out Object m) ? m : o;
            }
            Type t = v?.GetType();
            if (v == null || t.IsPrimitive || t.IsEnum || v is string || t.IsValueType && t.Assembly == engine || depth > 10)
            {
                return v;
            }
            if (v is Array a)
            {
                Array r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    r.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                }
                return r;
            }
            if (v is IList list)
            {
                var r = (IList)Create(t);
                foreach (object e in list)
                {
                    r.Add(CopyValue(e, map, depth + 1));
                }
                return r;
            }
            if (v is IDictionary dict)
            {
                var r = (IDictionary)Create(t);
                foreach (DictionaryEntry e in dict)
                {
                    r[CopyValue(e.Key, map, depth + 1)] = CopyValue(e.Value, map, depth + 1);
                }
                return r;
            }
            if (IsSystem(t))
            {
                return v;
            }
            object c = Create(t);
            CopyFields(v, c, map, depth + 1);
            return c;
        }
    }
}

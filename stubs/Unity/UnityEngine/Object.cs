// Stand-in for Unity's UnityEngine.Object: name, "fake null" once destroyed, Instantiate (tree clone with remapping), Destroy, Find.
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
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        internal bool destroyed, destroyPending;
        string _name = "";

        public virtual string name { get => _name; set => _name = value; }

        public static implicit operator bool(Object o) => o is not null && !o.destroyed;
        public static bool operator ==(Object a, Object b) => a ? (bool)b && ReferenceEquals(a, b) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other is null && !this;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => $"{name} ({GetType().FullName})";

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);

        /// <summary>
        /// A null original throws NullReferenceException at GetType here; Unity throws an
        /// ArgumentException.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
        {
            var source = original is Component c ? c.gameObject : original as GameObject;
            if (source == null)
            {
                var copy = (T)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject) EngineLoop.Send(copy, "Awake", "OnEnable");
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var clone = Shell(source, map);
            foreach (var pair in map.ToArray())
                CopyFields(pair.Key, pair.Value, map);
            foreach (var obj in map.Values)
            {
                if (obj is Component comp) comp.ResetState();
                else if (obj is GameObject go) EngineLoop.objects.Add(go);
            }
            clone.name = source.name + "(Clone)";
            clone.asset = false;
            clone.sceneHandle = SceneManagement.SceneManager.creationHandle;
            clone.transform.parentT = parent;
            parent?.children.Add(clone.transform);
            if (parent == null || instantiateInWorldSpace) clone.transform.position = source.transform.position;
            GameObject.Activate(clone);
            return (T)map[original];
        }

        static GameObject Shell(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(true);
            map[source] = go;
            foreach (var comp in source.components)
                map[comp] = Activator.CreateInstance(comp.GetType(), true);
            foreach (Transform child in source.transform)
                Shell(child.gameObject, map);
            return go;
        }

        // Copies what Unity would serialize: values, Object references (remapped into the clone), arrays, lists and
        // serializable classes (deep); delegates, [NonSerialized] fields and other System types keep the clone's own value.
        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            // Every field not marked [NonSerialized] is copied, private ones included, whereas
            // Unity's Instantiate copies only public and [SerializeField] fields.
            for (var t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                {
                    var value = f.IsNotSerialized ? skip : Remap(f.GetValue(from), map);
                    if (value != skip) f.SetValue(to, value);
                }
        }

        // As a scene file would, gives null serialized fields of serializable classes, lists and arrays a default value.
        internal static void InitSerializedFields(object target, int depth = 0)
        {
            for (var t = target.GetType(); t != null && t != typeof(Object) && depth < 7; t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                {
                    var type = f.FieldType;
                    if (f.IsNotSerialized || f.GetValue(target) != null || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                    if (type.IsArray) f.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
                    else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(type));
                    else if (type.IsClass && type.IsSerializable && !type.IsAbstract && !typeof(Object).IsAssignableFrom(type) && type != typeof(string) && !typeof(Delegate).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
                    {
                        var value = Activator.CreateInstance(type);
                        InitSerializedFields(value, depth + 1);
                        f.SetValue(target, value);
                    }
                }
        }

        static readonly object skip = new object();

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType) return value;
            if (map.TryGetValue(value, out var mapped)) return mapped;
            var type = value.GetType();
            if (value is Object) return value;
            if (value is Delegate) return skip;
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    var item = Remap(copy.GetValue(i), map);
                    copy.SetValue(item == skip ? null : item, i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value)
                    if (Remap(item, map) is var r && r != skip) copy.Add(r);
                return copy;
            }
            if (type.Namespace?.StartsWith("System") == true || !(type.IsSerializable || type.Assembly == typeof(Object).Assembly)) return skip;
            var clone = type.GetConstructor(Fields & ~BindingFlags.DeclaredOnly, Type.EmptyTypes) != null
                ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
            // Registering the clone keeps a plain object referenced from two fields shared in the
            // copy, where Unity's serialization would give each field its own copy.
            map[value] = clone;
            CopyFields(value, clone, map);
            return clone;
        }

        public static void Destroy(Object obj)
        {
            if (obj && !obj.destroyPending)
            {
                obj.destroyPending = true;
                EngineLoop.pendingDestroy.Add(obj);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj) obj.DestroyNow();
        }

        internal virtual void DestroyNow() => destroyed = true;

        /// <summary>
        /// A child object moves its whole root hierarchy here; Unity only warns, because
        /// DontDestroyOnLoad works on root objects alone.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target is Component c ? c.gameObject : target as GameObject;
            if (go) go.transform.root.gameObject.sceneHandle = SceneManagement.SceneManager.dontDestroyHandle;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object =>
            EngineLoop.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
    }
}

// Stand-in for UnityEngine.JsonUtility: System.Text.Json over fields only, as Unity serializes them
// (public fields and [SerializeField] private ones; no properties, no [NonSerialized], no UnityEngine.Object references).
using System;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { UnityFieldsOnly } }
        };

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type) => JsonSerializer.Deserialize(json, type, options);

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            var info = options.GetTypeInfo(objectToOverwrite.GetType());
            using var document = JsonDocument.Parse(json);
            foreach (var p in document.RootElement.EnumerateObject())
            {
                var property = info.Properties.FirstOrDefault(x => x.Name == p.Name);
                property?.Set(objectToOverwrite, p.Value.Deserialize(property.PropertyType, options));
            }
        }

        /// <summary>
        /// UnityEngine.Object fields are dropped here, where Unity writes them as instance IDs, and
        /// nested classes need no [Serializable] attribute here, unlike in Unity.
        /// </summary>
        static void UnityFieldsOnly(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            foreach (var p in info.Properties.ToList())
                if (p.AttributeProvider is not FieldInfo f || f.IsDefined(typeof(NonSerializedAttribute)) || typeof(Object).IsAssignableFrom(f.FieldType))
                    info.Properties.Remove(p);
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = info.Type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(flags).Where(f => f.IsDefined(typeof(SerializeField))))
                {
                    var p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                    p.Get = f.GetValue;
                    p.Set = f.SetValue;
                    info.Properties.Add(p);
                }
        }
    }
}

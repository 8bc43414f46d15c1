// Stand-in for Unity's Screen (a few fixed resolutions) and JsonUtility (System.Text.Json over public fields).
using System;
using System.Collections;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class Screen
    {
        static Screen() { Engine.Resetting += () => SetResolution(1920, 1080, true); }
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
        public static Resolution[] resolutions
        {
            get
            {
                return new[] { new Resolution { width = 1280, height = 720, refreshRate = 60 }, new Resolution { width = 1600, height = 900, refreshRate = 60 },
                    new Resolution { width = 1920, height = 1080, refreshRate = 60 } };
            }
        }
        /// <summary>
        /// The new size shows in width and height at once, whereas in Unity a resolution change
        /// takes effect only when the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions plain = Options(false), pretty = Options(true);

        // As Unity's serializer: public instance fields only (no properties), and no null strings, arrays or lists.
        static JsonSerializerOptions Options(bool indent)
        {
            DefaultJsonTypeInfoResolver resolver = new DefaultJsonTypeInfoResolver();
            resolver.Modifiers.Add(info =>
            {
                if (info.Kind != JsonTypeInfoKind.Object) return;
                for (int i = info.Properties.Count - 1; i >= 0; i--)
                {
                    JsonPropertyInfo p = info.Properties[i];
                    // Only public fields reach this point, so a private field marked
                    // SerializeField is never written or read, while Unity's JsonUtility
                    // serializes it.
                    if (!(p.AttributeProvider is FieldInfo f) || !Saved(f)) { info.Properties.RemoveAt(i); continue; }
                    Func<object, object> get = p.Get;
                    p.Get = o => get(o) ?? Blank(f.FieldType);
                }
                info.OnDeserialized = o =>
                {
                    foreach (FieldInfo f in o.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                        if (Saved(f) && f.GetValue(o) == null && Blank(f.FieldType) is object b) f.SetValue(o, b);
                };
            });
            return new JsonSerializerOptions { IncludeFields = true, WriteIndented = indent, IndentSize = 4, TypeInfoResolver = resolver };
        }

        static bool Saved(FieldInfo f) { return !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)); }
        static object Blank(Type t)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            return typeof(IList).IsAssignableFrom(t) && t.IsGenericType ? Activator.CreateInstance(t) : null;
        }

        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            return obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? pretty : plain);
        }

        public static T FromJson<T>(string json)
        {
            try { return JsonSerializer.Deserialize<T>(json, plain); }
            catch (Exception e) when (e is JsonException || e is NotSupportedException) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
        }
    }
}

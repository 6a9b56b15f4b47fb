// Stand-in for PlayerPrefs (in memory, written by Save to a file named by a host setting), Resources (the game's own Resources folder, blank art) and JsonUtility.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        internal static Dictionary<string, object> values = new Dictionary<string, object>();
        internal static string file;

        internal static void Open(string path)
        {
            file = path;
            values = new Dictionary<string, object>();
            if (path == null || !File.Exists(path)) return;
            foreach (var p in JsonNode.Parse(File.ReadAllText(path)).AsObject())
            {
                JsonElement e = p.Value.GetValue<JsonElement>();
                values[p.Key] = e.ValueKind == JsonValueKind.String ? e.GetString() : e.TryGetInt32(out int i) && !e.GetRawText().Contains('.') ? (object)i : e.GetSingle();
            }
        }

        private static T Get<T>(string key, T defaultValue) => values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value ?? "";
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteAll() => values.Clear();
        /// <summary>
        /// Save writes the values as JSON to the file the host opened, and does nothing when no
        /// file was opened; Unity's Save persists to the platform's own preference store.
        /// </summary>
        public static void Save()
        {
            if (file == null) return;
            var o = new JsonObject();
            foreach (var p in values) o[p.Key] = p.Value is int i ? JsonValue.Create(i) : p.Value is float f ? JsonValue.Create(f) : JsonValue.Create((string)p.Value);
            File.WriteAllText(file, o.ToJsonString());
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
        /// <summary>
        /// Every pixel reads as white in this stub, unlike Unity, which returns the stored texel.
        /// </summary>
        public Color GetPixel(int x, int y) => Color.white;
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, name = texture?.name ?? "" };
    }

    public class Font : Object
    {
        public Font() { }
    }

    public class AudioClip : Object
    {
    }

    public static class Resources
    {
        internal static string Root => Path.Combine(AppContext.BaseDirectory, "Assets", "Resources");

        private static string FindFile(string path)
        {
            string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            string name = Path.GetFileName(path);
            return Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name && !f.EndsWith(".meta"));
        }

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type)
        {
            string file = FindFile(path);
            bool text = file != null && !new[] { ".png", ".jpg", ".jpeg", ".mp3", ".ogg", ".wav", ".ttf", ".otf" }.Contains(Path.GetExtension(file).ToLowerInvariant());
            Object asset = null;
            // Only text files need to exist; a Sprite, Texture, Font or AudioClip request gets a
            // blank or empty asset even when no file is at the path, unlike Unity, which returns
            // null for a missing asset.
            if (text && type.IsAssignableFrom(typeof(TextAsset))) asset = new TextAsset(File.ReadAllText(file));
            else if (type == typeof(Sprite) || type == typeof(Object)) asset = Placeholder.Sprite(path);
            else if (type == typeof(Texture2D) || type == typeof(Texture)) asset = new Texture2D(100, 100);
            else if (type == typeof(Font)) asset = new Font();
            else if (type == typeof(AudioClip)) asset = new AudioClip();
            if (asset == null) { Debug.LogWarning("Resources.Load: nothing at " + path + " of type " + type.Name); return null; }
            asset.name = Path.GetFileName(path);
            return asset;
        }
    }

    // Blank art for pictures that are not in the repository.
    internal static class Placeholder
    {
        internal static Sprite Sprite(string path)
        {
            var t = new Texture2D(100, 100) { name = Path.GetFileName(path) };
            Sprite s = UnityEngine.Sprite.Create(t, new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
            s.name = t.name;
            return s;
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint) => ToNode(obj)?.ToJsonString(new JsonSerializerOptions { WriteIndented = prettyPrint }) ?? "";
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type) => FromNode(JsonNode.Parse(json), type);

        private static IEnumerable<FieldInfo> Fields(Type t) =>
            t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized);

        private static JsonNode ToNode(object v)
        {
            switch (v)
            {
                case null: return null;
                case string s: return JsonValue.Create(s);
                case bool b: return JsonValue.Create(b);
                case Enum e: return JsonValue.Create(Convert.ToInt32(e));
                case float f: return JsonValue.Create(f);
                case double d: return JsonValue.Create(d);
                case IConvertible c when v.GetType().IsPrimitive: return JsonValue.Create(c.ToInt64(CultureInfo.InvariantCulture));
                case IList l: var a = new JsonArray(); foreach (object o in l) a.Add(ToNode(o)); return a;
            }
            var obj = new JsonObject();
            foreach (FieldInfo f in Fields(v.GetType())) obj[f.Name] = ToNode(f.GetValue(v));
            return obj;
        }

        private static object FromNode(JsonNode n, Type t)
        {
            if (n == null) return t == typeof(string) ? null : t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return n.GetValue<JsonElement>().ToString();
            if (t.IsEnum) return Enum.ToObject(t, n.GetValue<JsonElement>().GetInt32());
            if (t == typeof(bool)) return n.GetValue<JsonElement>().GetBoolean();
            if (t.IsPrimitive) return Convert.ChangeType(n.GetValue<JsonElement>().GetDouble(), t, CultureInfo.InvariantCulture);
            if (t.IsArray)
            {
                var items = n.AsArray().Select(x => FromNode(x, t.GetElementType())).ToArray();
                var arr = Array.CreateInstance(t.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) arr.SetValue(items[i], i);
                return arr;
            }
            if (typeof(IList).IsAssignableFrom(t))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (JsonNode x in n.AsArray()) list.Add(FromNode(x, t.GetGenericArguments()[0]));
                return list;
            }
            object target = t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : RuntimeHelpers.GetUninitializedObject(t);
            Fill(n.AsObject(), target);
            return target;
        }

        private static void Fill(JsonObject o, object target)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
                if (o.TryGetPropertyValue(f.Name, out JsonNode n)) f.SetValue(target, FromNode(n, f.FieldType));
        }
    }
}

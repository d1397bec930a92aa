// Stand-in for the Unity engine, not the engine: PlayerPrefs kept in playerprefs.json in the working
// folder, JsonUtility over System.Text.Json, and scene loading through sceneLoaded.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine {
    /// <summary>
    /// Ints and strings, written to the file on every change so that they outlive the run.
    /// </summary>
    public static class PlayerPrefs {
        const string FileName = "playerprefs.json";
        static Dictionary<string, object> _prefs;

        static Dictionary<string, object> Prefs => _prefs ??= File.Exists(FileName)
            ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FileName))
                .ToDictionary(p => p.Key, p => p.Value.ValueKind == JsonValueKind.Number ? (object)p.Value.GetInt32() : p.Value.GetString())
            : new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out object value) && value is int number ? number : defaultValue;

        public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out object value) && value is string text ? text : defaultValue;

        public static bool HasKey(string key) => Prefs.ContainsKey(key);

        public static void SetInt(string key, int value) => Write(key, value);

        public static void SetString(string key, string value) => Write(key, value);

        public static void DeleteAll() {
            Prefs.Clear();
            Save();
        }

        public static void Save() => File.WriteAllText(FileName, JsonSerializer.Serialize(Prefs));

        static void Write(string key, object value) {
            Prefs[key] = value;
            Save();
        }
    }

    /// <summary>
    /// Public and [SerializeField] fields, enums as numbers, arrays and nested objects. Objects are
    /// made without running a constructor, as the engine does.
    /// </summary>
    public static class JsonUtility {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static string ToJson(object obj) => ToNode(obj).ToJsonString();

        /// <summary>
        /// Throws on text that is not JSON, the empty text included.
        /// </summary>
        public static T FromJson<T>(string json) => (T)FromNode(JsonNode.Parse(json), typeof(T));

        static IEnumerable<FieldInfo> Fields(Type type) =>
            type.GetFields(Members).Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField)));

        static JsonNode ToNode(object value) => value switch {
            Enum member => Convert.ToInt32(member),
            string or bool or int or float or null => JsonSerializer.SerializeToNode(value),
            Array array => new JsonArray(array.Cast<object>().Select(ToNode).ToArray()),
            _ => new JsonObject(Fields(value.GetType()).Select(f => KeyValuePair.Create(f.Name, ToNode(f.GetValue(value))))),
        };

        static object FromNode(JsonNode node, Type type) {
            if (type.IsEnum) {
                return Enum.ToObject(type, node.GetValue<int>());
            }
            if (type.IsPrimitive || type == typeof(string)) {
                return node.Deserialize(type);
            }
            if (type.IsArray) {
                JsonArray items = node.AsArray();
                Array array = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++) {
                    array.SetValue(FromNode(items[i], type.GetElementType()), i);
                }
                return array;
            }
            object obj = RuntimeHelpers.GetUninitializedObject(type);
            foreach (FieldInfo field in Fields(type)) {
                if (node[field.Name] is JsonNode value) {
                    field.SetValue(obj, FromNode(value, field.FieldType));
                }
            }
            return obj;
        }
    }
}

namespace UnityEngine.SceneManagement {
    public struct Scene {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode {
        Single
    }

    /// <summary>
    /// A load takes place at the start of the next frame: every object not kept by DontDestroyOnLoad
    /// goes, then sceneLoaded lets the host build the scene of that name.
    /// </summary>
    public static class SceneManager {
        static Scene _active;
        static string _pending;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => _active;

        public static void LoadScene(string sceneName) => _pending = sceneName;

        public static void LoadSceneAsync(string sceneName) => _pending = sceneName;

        internal static void LoadPending() {
            if (_pending == null) {
                return;
            }
            foreach (GameObject gameObject in Host.objects.Where(o => !o.keep && o.transform.parent == null).ToList()) {
                Host.Remove(gameObject);
            }
            _active = new Scene { name = _pending };
            _pending = null;
            sceneLoaded?.Invoke(_active, LoadSceneMode.Single);
        }

        internal static void Reset() {
            sceneLoaded = null;
            _pending = null;
            _active = default;
        }
    }
}

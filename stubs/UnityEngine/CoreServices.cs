// Stand-in for UnityEngine.Input, Resources, PlayerPrefs, Debug and the script attributes (Unity engine).
// The host sets the mouse and keys, and puts assets where Resources finds them, as the player's asset
// database would hold them. PlayerPrefs are kept in a file so that settings outlive a restart.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Input
    {
        private static bool _pressed, _down, _up;
        private static readonly HashSet<KeyCode> Keys = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }

        /// <summary>Host: the mouse as the next frame sees it.</summary>
        public static void SetMouse(Vector3 position, bool pressed)
        {
            mousePosition = position;
            _down |= pressed && !_pressed;
            _up |= !pressed && _pressed;
            _pressed = pressed;
        }

        /// <summary>Host: a key pressed for the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            Keys.Add(key);
        }

        internal static void EndFrame()
        {
            _down = _up = false;
            Keys.Clear();
        }

        /// <summary>
        /// Only the left button (0) is tracked here; any other button always reads false, unlike
        /// Unity.
        /// </summary>
        public static bool GetMouseButton(int button)
        {
            return button == 0 && _pressed;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && _down;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && _up;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return Keys.Contains(key);
        }
    }

    public static class Resources
    {
        private static readonly List<KeyValuePair<string, Object>> Assets = new List<KeyValuePair<string, Object>>();

        /// <summary>Host: an asset at a path under a Resources folder, without its extension.</summary>
        public static void Add(string path, Object asset)
        {
            Assets.Add(new KeyValuePair<string, Object>(path, asset));
        }

        /// <summary>Host: the assets unloaded so far, as the player would free them.</summary>
        public static readonly List<Object> Unloaded = new List<Object>();

        internal static void Clear()
        {
            Assets.Clear();
            Unloaded.Clear();
        }

        // paths are matched whatever their case, as Unity's player does; a component type finds the prefab's component
        public static T Load<T>(string path) where T : Object
        {
            return Assets.Where(pair => string.Equals(pair.Key, path, StringComparison.OrdinalIgnoreCase) && pair.Value)
                .Select(pair => pair.Value is GameObject && typeof(Component).IsAssignableFrom(typeof(T)) ? ((GameObject) pair.Value).GetComponent(typeof(T)) : pair.Value)
                .OfType<T>().FirstOrDefault();
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return Assets.Where(pair => (pair.Key == path || pair.Key.StartsWith(path.TrimEnd('/') + "/")) && pair.Value is T && pair.Value)
                .Select(pair => (T) pair.Value).ToArray();
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            Unloaded.Add(assetToUnload);
        }

        /// <summary>
        /// Does nothing and returns void, whereas Unity starts unloading and returns an
        /// AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets()
        {
        }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, object> _values;
        private static string _filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "letters", "PlayerPrefs.txt");

        /// <summary>Host: the file the settings are kept in.</summary>
        public static string FilePath
        {
            get { return _filePath; }
            set
            {
                _filePath = value;
                _values = null;
            }
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (_values == null)
                {
                    _values = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        foreach (var line in File.ReadAllLines(FilePath))
                        {
                            var parts = line.Split('\t');
                            var value = Uri.UnescapeDataString(parts[2]);
                            _values[Uri.UnescapeDataString(parts[0])] = parts[1] == "i" ? int.Parse(value, CultureInfo.InvariantCulture)
                                : parts[1] == "f" ? float.Parse(value, CultureInfo.InvariantCulture) : (object) value;
                        }
                    }
                }
                return _values;
            }
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out var value) && value is string s ? s : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllLines(FilePath, Values.Select(pair => Uri.EscapeDataString(pair.Key) + "\t" + (pair.Value is int ? "i" : pair.Value is float ? "f" : "s") + "\t"
                + Uri.EscapeDataString(Convert.ToString(pair.Value, CultureInfo.InvariantCulture))));
        }

        private static void Set(string key, object value)
        {
            // Every set rewrites the whole file at once, whereas Unity keeps changes in memory
            // until Save is called or the application quits.
            Values[key] = value;
            Save();
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName)
        {
        }
    }
}

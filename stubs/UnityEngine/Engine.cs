// Stand-in for UnityEngine's Time, Application, Debug, Resources, PlayerPrefs, Input, KeyCode and Camera (Unity engine): plain state the host sets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
    }

    public static class Application
    {
        public static int targetFrameRate = -1;

        public static void Quit()
        {
            Host.QuitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            Object asset;
            Host.assets.TryGetValue(path, out asset);
            return asset;
        }

        // A component type gives that component of a registered prefab, like Unity.
        public static T Load<T>(string path) where T : Object
        {
            Object asset = Load(path);
            if (asset is GameObject && typeof(Component).IsAssignableFrom(typeof(T)))
            {
                return ((GameObject)asset).GetComponent<T>();
            }
            return asset as T;
        }

        public static Object[] LoadAll(string path)
        {
            Object[] all;
            return Host.assetLists.TryGetValue(path, out all) ? all : new Object[0];
        }
    }

    // Kept in the file Host.PrefsPath, read when first used, written by Save.
    public static class PlayerPrefs
    {
        internal static Dictionary<string, object> data;

        class Saved
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Dictionary<string, object> Data
        {
            get
            {
                if (data == null)
                {
                    data = new Dictionary<string, object>();
                    if (File.Exists(Host.PrefsPath))
                    {
                        Saved saved = JsonSerializer.Deserialize<Saved>(File.ReadAllText(Host.PrefsPath));
                        foreach (KeyValuePair<string, int> p in saved.ints)
                        {
                            data[p.Key] = p.Value;
                        }
                        foreach (KeyValuePair<string, float> p in saved.floats)
                        {
                            data[p.Key] = p.Value;
                        }
                        foreach (KeyValuePair<string, string> p in saved.strings)
                        {
                            data[p.Key] = p.Value;
                        }
                    }
                }
                return data;
            }
        }

        static T Get<T>(string key, T defaultValue)
        {
            object value;
            return Data.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Data[key] = value;
        }

        public static void SetInt(string key, int value)
        {
            Data[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            Data[key] = value;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, defaultValue);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Get(key, defaultValue);
        }

        public static float GetFloat(string key, float defaultValue = 0)
        {
            return Get(key, defaultValue);
        }

        public static bool HasKey(string key)
        {
            return Data.ContainsKey(key);
        }

        public static void DeleteAll()
        {
            Data.Clear();
        }

        public static void Save()
        {
            Saved saved = new Saved();
            foreach (KeyValuePair<string, object> p in Data)
            {
                if (p.Value is int)
                {
                    saved.ints[p.Key] = (int)p.Value;
                }
                else if (p.Value is float)
                {
                    saved.floats[p.Key] = (float)p.Value;
                }
                else
                {
                    saved.strings[p.Key] = (string)p.Value;
                }
            }
            File.WriteAllText(Host.PrefsPath, JsonSerializer.Serialize(saved));
        }
    }

    public enum KeyCode
    {
        Space = 32,
        K = 107
    }

    public static class Input
    {
        public static bool GetKey(KeyCode key)
        {
            return Host.ButtonHeld("key " + key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return Host.ButtonDown("key " + key);
        }
    }

    public class Camera : Behaviour
    {
        // The screen that WorldToScreenPoint maps to.
        const float Width = 1920;
        const float Height = 1080;
        public float orthographicSize = 5;

        // The first enabled camera of an active object tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (Object c in FindObjectsOfType(typeof(Camera)))
                {
                    Camera cam = (Camera)c;
                    if (cam.enabled && cam.gameObject.CompareTag("MainCamera"))
                    {
                        return cam;
                    }
                }
                return null;
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            float pixelsPerUnit = Height / (2 * orthographicSize);
            return new Vector3(Width / 2 + d.x * pixelsPerUnit, Height / 2 + d.y * pixelsPerUnit, d.z);
        }
    }
}

// A stand-in for the Unity engine: the platform, storage, logging, input, screen and inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        LinuxPlayer,
        WebGLPlayer
    }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BoulderPuzzle");
        /// <summary>Set by Quit: the host ends its run after the current command.</summary>
        public static bool QuitRequested;

        public static void Quit() => QuitRequested = true;
    }

    /// <summary>A string store that Save writes to a file in persistentDataPath, read back by a later run.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, string> Values
        {
            get
            {
                if (loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out string value) ? value : defaultValue;
        public static void SetString(string key, string value) => Values[key] = value;
        public static void DeleteKey(string key) => Values.Remove(key);

        /// <summary>
        /// Unity also writes PlayerPrefs when the application quits, but this stub writes only when
        /// Save is called.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.WriteLine(exception.GetType().Name + ": " + exception.Message + "\n" + exception.StackTrace);
    }

    public enum KeyCode
    {
        /// <summary>
        /// Only these keys exist, so any other key name fails to parse.
        /// </summary>
        A, D, R, S, W, UpArrow, DownArrow, LeftArrow, RightArrow
    }

    /// <summary>Reads the keys, mouse buttons and mouse position that the host holds.</summary>
    public static class Input
    {
        public static readonly HashSet<KeyCode> HeldKeys = new HashSet<KeyCode>();
        public static readonly HashSet<int> HeldButtons = new HashSet<int>();
        public static Vector3 mousePosition;

        public static bool GetKey(KeyCode key) => HeldKeys.Contains(key);
        public static bool GetMouseButton(int button) => HeldButtons.Contains(button);
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1920 by 1080, where Unity reports the window's size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }
}

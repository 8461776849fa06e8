// Stands in for the Unity engine: input, time, randomness, saved preferences, scene loading,
// resources, the device and the log. The example program sets the input and the frame time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine {
    public static class Input {
        public static Vector3 mousePosition;
        public static bool mouseButtonDown;
        public static bool mouseButtonUp;

        public static bool GetMouseButtonDown(int button) {
            return button == 0 && mouseButtonDown;
        }

        public static bool GetMouseButtonUp(int button) {
            return button == 0 && mouseButtonUp;
        }
    }

    public static class Time {
        public static float deltaTime;
    }

    public static class Random {
        private static readonly System.Random random = new System.Random();

        /// <summary>
        /// A float from min to max, both included.
        /// </summary>
        public static float Range(float min, float max) {
            return min + (float) random.NextDouble() * (max - min);
        }

        /// <summary>
        /// An int from min, included, to max, left out.
        /// </summary>
        public static int Range(int min, int max) {
            return random.Next(min, max);
        }
    }

    /// <summary>
    /// Values live in memory; Save writes them to PlayerPrefs.txt in the working folder, which the
    /// next start reads.
    /// </summary>
    public static class PlayerPrefs {
        private const string FilePath = "PlayerPrefs.txt";
        private static readonly Dictionary<string, string> values = File.Exists(FilePath)
            ? File.ReadAllLines(FilePath).Select(line => line.Split('\t', 2)).ToDictionary(pair => pair[0], pair => pair[1])
            : new Dictionary<string, string>();

        public static int GetInt(string key) {
            return values.TryGetValue(key, out string value) ? int.Parse(value) : 0;
        }

        public static void SetInt(string key, int value) {
            values[key] = value.ToString();
        }

        public static string GetString(string key) {
            return values.TryGetValue(key, out string value) ? value : string.Empty;
        }

        public static void SetString(string key, string value) {
            values[key] = value;
        }

        public static bool HasKey(string key) {
            return values.ContainsKey(key);
        }

        public static void Save() {
            File.WriteAllLines(FilePath, values.Select(pair => pair.Key + "\t" + pair.Value));
        }
    }

    /// <summary>
    /// Records what the game asks for; the example program loads the scene after the frame and
    /// ends on Quit.
    /// </summary>
    public static class Application {
        public static string requestedLevel;
        public static bool quitRequested;

        public static void LoadLevel(string name) {
            requestedLevel = name;
        }

        public static void Quit() {
            quitRequested = true;
        }
    }

    public class TextAsset : Object {
        public byte[] bytes { get; }

        internal TextAsset(byte[] bytes) {
            this.bytes = bytes;
        }
    }

    public static class Resources {
        /// <summary>
        /// Reads path + ".bytes" from the Resources folder beside the program; null where it is
        /// missing.
        /// </summary>
        public static T Load<T>(string path) where T : Object {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".bytes");
            return File.Exists(file) ? new TextAsset(File.ReadAllBytes(file)) as T : null;
        }
    }

    public static class SystemInfo {
        /// <summary>
        /// A hash of the machine's name.
        /// </summary>
        public static string deviceUniqueIdentifier =>
            Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
    }

    public static class Debug {
        public static void Log(object message) {
            Console.WriteLine(message);
        }
    }
}

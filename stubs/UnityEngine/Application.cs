// A stand-in for the Unity engine, not the real one: Application (data path, quit request) and PlayerPrefs
// kept as `key=value` lines in PlayerPrefs.txt under the data path.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum ThreadPriority { BelowNormal = 1, High = 4 }

    public class Application
    {
        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

        /// <summary>The folder named by PERSISTENT_DATA_PATH, else ./save; created when missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                p = Path.GetFullPath(string.IsNullOrEmpty(p) ? "save" : p);
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static int targetFrameRate { get; set; } = -1;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;
        /// <summary>Ends the host's run: sets Engine.quitRequested.</summary>
        public static void Quit() => Engine.quitRequested = true;
        /// <summary>There is no advertising identifier here: returns false and never calls back.</summary>
        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod) => false;
        internal static void Reset()
        {
            targetFrameRate = -1;
            backgroundLoadingPriority = ThreadPriority.BelowNormal;
        }
    }

    public class PlayerPrefs
    {
        static Dictionary<string, string> s_Data;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        // Loaded from the file on first use (again after Engine.Reset).
        static Dictionary<string, string> Data
        {
            get
            {
                if (s_Data != null) return s_Data;
                s_Data = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        int eq = line.IndexOf('=');
                        if (eq > 0) s_Data[Unescape(line.Substring(0, eq))] = Unescape(line.Substring(eq + 1));
                    }
                return s_Data;
            }
        }

        // Backslashes and line breaks are escaped (and '=' in keys) so every entry stays one `key=value` line.
        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r");
        static string EscapeKey(string s) => Escape(s).Replace("=", "\\e");
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char n = i + 1 < s.Length && s[i] == '\\' ? s[i + 1] : '\0';
                string r = n == 'n' ? "\n" : n == 'r' ? "\r" : n == 'e' ? "=" : n == '\\' ? "\\" : null;
                if (r != null) { sb.Append(r); i++; }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }

        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (var kv in Data) sb.Append(EscapeKey(kv.Key)).Append('=').Append(Escape(kv.Value)).Append('\n');
            File.WriteAllText(FilePath, sb.ToString());
        }
        static void Set(string key, string value) { Data[key] = value; Save(); }

        public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) =>
            Data.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;
        public static bool HasKey(string key) => Data.ContainsKey(key);
        internal static void Reset() => s_Data = null;
    }
}

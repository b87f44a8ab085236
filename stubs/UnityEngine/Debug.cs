// A stand-in for the Unity engine, not the real one: Debug writes its lines to Engine.log; GUI keeps the
// texts of the last OnGUI pass in GUI.labels; gizmo and debug lines are accepted and not drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Debug
    {
        static string Text(object message) => message?.ToString() ?? "Null";
        public static void Log(object message) => Engine.log.WriteLine(Text(message));
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Engine.log.WriteLine("Warning: " + Text(message));
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Engine.log.WriteLine("Error: " + Text(message));
        public static void LogError(object message, Object context) => LogError(message);
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }
    }

    public class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public enum TextAnchor { UpperLeft = 0, UpperRight = 2, MiddleLeft, MiddleRight = 5, LowerLeft, LowerRight = 8 }

    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
    }

    public class GUIStyle
    {
        public GUIStyle() { }
        public GUIStyleState normal { get; } = new GUIStyleState();
        public int fontSize { get; set; }
        public TextAnchor alignment { get; set; }
    }

    public class GUI
    {
        /// <summary>Host: the texts drawn by Label and Button in the last OnGUI pass.</summary>
        public static List<string> labels = new List<string>();
        public static void Label(Rect position, string text, GUIStyle style) => labels.Add(text);
        /// <summary>Draws the button; nothing clicks it in a text host, so it reports no click.</summary>
        public static bool Button(Rect position, string text) { labels.Add(text); return false; }
    }
}

// A stand-in for the Unity engine, not the real one: the clock the host's frames advance, the keys the host
// presses, the layer-name table and the screen size.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Time
    {
        internal static double s_Time, s_UnscaledTime, s_Realtime, s_FixedTime;
        internal static float s_DeltaTime, s_UnscaledDeltaTime, s_TimeScale = 1f, s_FixedDeltaTime = 0.02f;
        internal static int s_FrameCount;
        internal static bool s_InFixedStep;

        /// <summary>Scaled seconds since the start; inside a fixed step, the fixed clock (as Unity).</summary>
        public static float time => (float)(s_InFixedStep ? s_FixedTime : s_Time);
        /// <summary>The frame's scaled length; inside a fixed step, fixedDeltaTime (as Unity).</summary>
        public static float deltaTime => s_InFixedStep ? s_FixedDeltaTime : s_DeltaTime;
        public static float unscaledDeltaTime => s_UnscaledDeltaTime;
        public static float fixedDeltaTime { get => s_FixedDeltaTime; }
        public static float realtimeSinceStartup => (float)s_Realtime;
        public static int frameCount => s_FrameCount;
        public static float timeScale
        {
            get => s_TimeScale;
            set => s_TimeScale = Mathf.Max(0f, value);
        }

        internal static void BeginFrame(float frameLength)
        {
            s_UnscaledDeltaTime = frameLength;
            s_DeltaTime = frameLength * s_TimeScale;
            s_Time += s_DeltaTime;
            s_UnscaledTime += frameLength;
            // In this stub realtimeSinceStartup advances only by the frame lengths the host passes
            // in, not by wall-clock time as it does in Unity.
            s_Realtime += frameLength;
            s_FrameCount++;
        }
        internal static void Reset()
        {
            s_Time = s_UnscaledTime = s_Realtime = s_FixedTime = 0;
            s_DeltaTime = s_UnscaledDeltaTime = 0f;
            s_TimeScale = 1f;
            s_FixedDeltaTime = 0.02f;
            s_FrameCount = 0;
            s_InFixedStep = false;
        }
    }

    public class Input
    {
        static HashSet<KeyCode> s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();

        /// <summary>Host: the key goes down for the next frame (GetKeyDown/GetKey true), up the frame after.</summary>
        public static void Press(KeyCode key) => s_Down.Add(key);
        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);

        internal static void EndFrame()
        {
            s_Up = s_Down;
            s_Down = new HashSet<KeyCode>();
        }
        internal static void Reset() { s_Down.Clear(); s_Up.Clear(); }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2,
    }

    public struct LayerMask
    {
        static string[] s_Names = Builtins();
        int m_Mask;

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int mask) => new LayerMask { m_Mask = mask };

        public static int NameToLayer(string layerName) => Array.IndexOf(s_Names, layerName);
        public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? s_Names[layer] ?? "" : "";
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
            return mask;
        }
        /// <summary>Host: names a layer (the table NameToLayer and LayerToName read).</summary>
        public static void SetLayerName(int layer, string name) => s_Names[layer] = name;

        // The layers every Unity project has.
        static string[] Builtins()
        {
            var n = new string[32];
            n[0] = "Default"; n[1] = "TransparentFX"; n[2] = "Ignore Raycast"; n[4] = "Water"; n[5] = "UI";
            return n;
        }
        internal static void Reset() => s_Names = Builtins();
    }

    public class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1920x1080 here, and only Reset restores it; Unity reports
        /// the size of the actual window or display.
        /// </summary>
        const int DefaultWidth = 1920, DefaultHeight = 1080;
        public static int width { get; private set; } = DefaultWidth;
        public static int height { get; private set; } = DefaultHeight;
        internal static void Reset() { width = DefaultWidth; height = DefaultHeight; }
    }
}

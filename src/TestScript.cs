/*
 * Test harness for the analytics wrapper. Awake takes the Flurry singleton, turns on full logging
 * and starts a session with the serialized iOS and Android keys. Button lays out stacked IMGUI
 * buttons, and the Assert helpers exist only in editor builds.
 */
using UnityEngine;
using System;
using System.Diagnostics;

using Analytics;

public class TestScript : MonoBehaviour
{
    [Header("Flurry Settings")]
    [SerializeField]
    private string _iosApiKey = string.Empty;

    [SerializeField]
    private string _androidApiKey = string.Empty;

    void Awake()
    {
    Analytics.IAnalytics analytics = Analytics.MonoSingleton<Analytics.Flurry>.Instance;
        analytics.SetLogLevel(LogLevel.All);
        analytics.StartSession(_iosApiKey, _androidApiKey);
    }

    bool Button(string label, int index)
    {
        float buttonWidth = Screen.width * 0.7f;
        float buttonHeight = Screen.height * 0.1f;
        // Each row is centred, 70% wide and 10% high, with rows 1.1 heights apart; index 2 sits at
        // 22% of the screen height.
        Rect buttonRect = new Rect(Screen.width * 0.5f - buttonWidth * 0.5f, buttonHeight * index * 1.1f, buttonWidth, buttonHeight);
        return GUI.Button(buttonRect, label);
    }
    /// <summary>
    /// Conditional removes calls to this method from builds where UNITY_EDITOR is not defined.
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    void Assert(bool condition, string message, UnityEngine.Object context)
    {
        if (!condition)
            UnityEngine.Debug.LogError(message, context);
    }

    [Conditional("UNITY_EDITOR")]
    void AssertNotNull(object target, string message, UnityEngine.Object context)
    {
    }
}

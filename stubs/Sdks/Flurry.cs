/*
 * Stand-in for the Flurry analytics SDK, not the real one: nothing is sent. A session is started
 * with the platform keys; each event is recorded with its parameters in loggedEvents and logged as
 * one line. MonoSingleton gives the one component of its type, made on a lasting object if none.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Analytics
{
    public interface IAnalytics
    {
        void SetLogLevel(LogLevel level);
        void StartSession(string iosApiKey, string androidApiKey);
        EventRecordStatus LogEvent(string eventName);
        EventRecordStatus LogEvent(string eventName, Dictionary<string, string> parameters);
    }

    public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                }
                if (instance == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<T>();
                }
                return instance;
            }
        }
    }

    public class Flurry : MonoSingleton<Flurry>, IAnalytics
    {
        public readonly List<KeyValuePair<string, Dictionary<string, string>>> loggedEvents = new List<KeyValuePair<string, Dictionary<string, string>>>();
        public LogLevel logLevel = LogLevel.CriticalOnly;
        public string sessionApiKey;

        public void SetLogLevel(LogLevel level)
        {
            logLevel = level;
        }

        public void StartSession(string iosApiKey, string androidApiKey)
        {
            sessionApiKey = androidApiKey;
            Debug.Log("Flurry: session started");
        }

        public EventRecordStatus LogEvent(string eventName)
        {
            return LogEvent(eventName, null);
        }

        public EventRecordStatus LogEvent(string eventName, Dictionary<string, string> parameters)
        {
            loggedEvents.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, parameters));
            string text = parameters == null ? string.Empty : string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value));
            Debug.Log("Flurry: " + eventName + " " + text);
            return EventRecordStatus.Recorded;
        }
    }
}

/*
 * Stand-in for the Firebase Analytics SDK, not the real one: nothing is sent. Each event is
 * recorded with its parameters in loggedEvents and logged as one line.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
    /// <summary>
    /// LogEvent records and logs every event whether or not collection is enabled, since
    /// SetAnalyticsCollectionEnabled and SetUserId only store their values, unlike Firebase, where
    /// disabled collection stops events being sent.
    /// </summary>
    public class Parameter
    {
        public string Name { get; private set; }
        public object Value { get; private set; }

        public Parameter(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public Parameter(string name, double value)
        {
            Name = name;
            Value = value;
        }
    }

    public class FirebaseAnalytics
    {
        public static string EventEcommercePurchase => "ecommerce_purchase";
        public static string EventLogin => "login";
        public static string ParameterCurrency => "currency";
        public static string ParameterValue => "value";

        public static readonly List<KeyValuePair<string, Parameter[]>> loggedEvents = new List<KeyValuePair<string, Parameter[]>>();
        public static bool collectionEnabled;
        public static string userId;

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            loggedEvents.Add(new KeyValuePair<string, Parameter[]>(name, parameters));
            Debug.Log("Firebase: " + name + " " + string.Join(", ", parameters.Select(p => p.Name + "=" + p.Value)));
        }

        public static void SetAnalyticsCollectionEnabled(bool enabled)
        {
            collectionEnabled = enabled;
        }

        public static void SetUserId(string id)
        {
            userId = id;
        }
    }
}

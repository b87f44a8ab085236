/*
 * Stand-in for the Fabric SDK (Answers and Crashlytics), not the real one: nothing is sent.
 * Answers records each event with its attributes in loggedEvents and logs one line; Crash throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Fabric.Answers
{
    /// <summary>
    /// Answers keeps each event in memory and writes it to the log; LogPurchase copies the custom
    /// attributes, sets the purchase fields over any same-named keys and logs a "Purchase" custom
    /// event. Crash throws a managed exception rather than ending the app as Crashlytics does.
    /// </summary>
    public class Answers
    {
        public static readonly List<KeyValuePair<string, Dictionary<string, object>>> loggedEvents = new List<KeyValuePair<string, Dictionary<string, object>>>();

        public static void LogCustom(string eventName, Dictionary<string, object> customAttributes)
        {
            loggedEvents.Add(new KeyValuePair<string, Dictionary<string, object>>(eventName, customAttributes));
            string attributes = customAttributes == null ? string.Empty : string.Join(", ", customAttributes.Select(p => p.Key + "=" + p.Value));
            Debug.Log("Answers: " + eventName + " " + attributes);
        }

        public static void LogPurchase(decimal? price, string currency, bool? success, string itemName, string productType, string productId, Dictionary<string, object> customAttributes)
        {
            Dictionary<string, object> attributes = new Dictionary<string, object>(customAttributes ?? new Dictionary<string, object>());
            attributes["price"] = price;
            attributes["currency"] = currency;
            attributes["success"] = success;
            attributes["itemName"] = itemName;
            attributes["itemType"] = productType;
            attributes["itemId"] = productId;
            LogCustom("Purchase", attributes);
        }
    }
}

namespace Fabric.Crashlytics
{
    public class Crashlytics
    {
        public static void Crash()
        {
            throw new InvalidOperationException("Crashlytics: forced crash");
        }
    }
}

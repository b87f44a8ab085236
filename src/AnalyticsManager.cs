/*
 * Initializes analytics once and sends each event to Firebase, Answers and Flurry. Awake keeps the
 * object across scene loads and calls Init. Init requests the advertising ID asynchronously, and
 * its callback stores the ID before finishing setup in CompleteInit. If the request cannot start,
 * setup finishes right away with no user ID. The static logging methods do not check whether setup
 * has run.
 */
using Analytics;
using Fabric.Answers;
using Fabric.Crashlytics;
using Firebase.Analytics;
using System.Collections.Generic;
using UnityEngine;

public class AnalyticsManager : MonoBehaviour
{
    public static AnalyticsManager _instance;
    public static AnalyticsManager Instance => _instance;

    private static bool DebugLog = true;

    private bool isInitialized;
    private string uniqueUserID;

    public AnalyticsManager()
    {
        // The instance is assigned when the component object is constructed, before Awake, so
        // static access works early; the last constructed instance wins.
        _instance = this;

    }

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        Init();
    }

    public void Init()
    {
        if (isInitialized)
            return;
        // The flag is set before the editor check, so in the editor Init returns early for good
        // and CompleteInit never runs there.
        isInitialized = true;

        if (Application.isEditor)
            return;

        if (DebugLog)
            Debug.Log("AnalyticsManager: init");

        bool started = Application.RequestAdvertisingIdentifierAsync(OnAdvertisingIdentifierRecieved);
        // Unity returns false when the platform cannot supply an advertising ID; setup then
        // completes with uniqueUserID still null.
        if (!started)
        {
           CompleteInit();
        }
    }

    private void OnAdvertisingIdentifierRecieved(string advertisingId, bool trackingEnabled, string error)
    {
        if (DebugLog)
            Debug.Log("AnalyticsManager: advertisingId " + advertisingId + " " + trackingEnabled + " " + error);

        // On error the ID may be empty; CompleteInit only sets a Firebase user ID when it is
        // non-null and non-empty.
        uniqueUserID = advertisingId;
        CompleteInit();
    }

    private void CompleteInit()
    {
        if (uniqueUserID != null && uniqueUserID != string.Empty)
        {
            FirebaseAnalytics.SetUserId(uniqueUserID);
        }

        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLogin);
        FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);

        if (DebugLog)
            Debug.Log("AnalyticsManager: init done");
    }
    
    /// <summary>
    /// Spaces are removed from the event name and from the parameter keys before sending, so "Level
    /// Start" becomes "LevelStart"; values are sent unchanged.
    /// </summary>
    public static void LogEvent(string eventID, Dictionary<string, string> eventParams = null, bool isTimed = false)
    {

        if (DebugLog)
        {
            Debug.Log("Logging event: " + eventID);
            if (eventParams != null)
            {
                foreach (KeyValuePair<string, string> pair in eventParams)
                {
                    Debug.Log("Key = " + pair.Key + "    Value = " + pair.Value);
                }
            }
        }

        // Firebase
        if (eventParams != null)
        {
            // The array is sized to the dictionary count and filled by index i, in the
            // dictionary's enumeration order.
            Parameter[] para = new Parameter[eventParams.Count];
            Dictionary<string, object> dicForAnswers = new Dictionary<string, object>();
            int i = 0;
            string debugText = string.Empty;
            foreach (KeyValuePair<string, string> pair in eventParams)
            {
                string key = pair.Key.Replace(" ", string.Empty);
                para[i] = new Parameter(key, pair.Value);

                // Two keys that differ only by spaces, such as "a b" and "ab", give two Firebase
                // parameters but only one Answers entry, which holds the later value.
                dicForAnswers[key] = pair.Value;

                i++;
                if (DebugLog)
                    debugText +=  pair.Key + " => " + pair.Value +"; ";

            }

            if (DebugLog)
                Debug.Log(debugText);

            string eventStr = eventID.Replace(" ", string.Empty);
            FirebaseAnalytics.LogEvent(eventStr, para);
            Answers.LogCustom(eventStr, dicForAnswers);
            
            // Flurry receives the original dictionary, so its keys still contain their spaces.
            Flurry.Instance.LogEvent(eventStr, eventParams);
        }
        else
        {
            string eventStr = eventID.Replace(" ", string.Empty);
            FirebaseAnalytics.LogEvent(eventStr);
            Answers.LogCustom(eventStr, null);
            
            Flurry.Instance.LogEvent(eventStr);
        }
    }

    /// <summary>
    /// The price goes to Firebase as a double and to Answers as a decimal. Answers always logs the
    /// purchase as successful and uses pid as both the product name and the product ID.
    /// </summary>
    public static void LogFirebasePurchase(string pid, float price, string currency)
    {
        // Ref https://firebase.google.com/docs/reference/unity/namespace/firebase/analytics
        Debug.Log("Logging IAP to firebase " + pid + " " + price + " " + currency);
        Parameter[] purchaseParams = new Parameter[]
        {
            new Parameter(FirebaseAnalytics.ParameterValue, (double)price),
            new Parameter(FirebaseAnalytics.ParameterCurrency, currency)
        };

        Debug.Log(FirebaseAnalytics.ParameterValue + " : "+ FirebaseAnalytics.ParameterCurrency + " : "+ FirebaseAnalytics.EventEcommercePurchase);

        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEcommercePurchase, purchaseParams);

        // Answers.
        Answers.LogPurchase(
            (decimal)price,// Add in purchase price
            currency,        // Add in purchase currency
            true,                   // Result
            pid,              // Add in purchase Product name
            productType: null,     // Add in product type
            productId: pid,          // Add in product id
            customAttributes: null
        );
    }

    public void Crash()
    {
        // Forces a crash through Crashlytics.
        Crashlytics.Crash();
    }
}

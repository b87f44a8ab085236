/*
 * Stand-in for the Heyzap ads SDK, not the real one: no ad network is reached. An interstitial
 * Show logs that an ad was shown; an incentivized ad becomes available after Fetch, and Show plays
 * it on the next frame, reporting it shown and completed (a watched ad) to the display listener.
 */
using UnityEngine;

namespace Heyzap
{
    public class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 0;

        public static void Start(string publisherId, int flags)
        {
            Debug.Log("Heyzap: started for " + publisherId);
        }

        public static void ShowMediationTestSuite()
        {
            Debug.Log("Heyzap: mediation test suite shown");
        }
    }

    public class HZInterstitialAd
    {
        public static void Show()
        {
            Debug.Log("Heyzap: interstitial ad shown");
        }
    }

    public class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string state, string tag);

        private static bool available;
        private static AdDisplayListener listener;

        public static void Fetch()
        {
            available = true;
        }

        public static bool IsAvailable()
        {
            return available;
        }

        public static void SetDisplayListener(AdDisplayListener displayListener)
        {
            listener = displayListener;
        }

        public static void Show()
        {
            if (!available)
                return;

            available = false;
            Debug.Log("Heyzap: incentivized ad shown");
            new GameObject("HZIncentivizedAd").AddComponent<Playback>();
        }

        // The ad plays over one frame, then reports to the listener set by then.
        private class Playback : MonoBehaviour
        {
            void Update()
            {
                foreach (string state in new[] { "show", "incentivized_result_complete", "hide" })
                {
                    if (listener != null)
                        listener(state, "default");
                }
                Debug.Log("Heyzap: incentivized ad watched");
                Destroy(gameObject);
            }
        }
    }
}

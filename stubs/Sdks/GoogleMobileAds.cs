/*
 * Stand-in for the Google Mobile Ads SDK's API types, not the real ones: the game's ad client
 * interfaces name them, and no ad is loaded through them.
 */
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
    }

    public class AdSize
    {
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class CustomNativeEventArgs : EventArgs
    {
    }
}

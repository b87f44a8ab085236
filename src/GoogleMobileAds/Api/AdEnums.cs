/*
 * Google Mobile Ads enums for targeting gender, banner placement on screen and the native ad type
 * an AdLoader requests; Unknown is Gender's default.
 */
using UnityEngine;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Gender enum for providing gender information.
    /// </summary>
    public enum Gender
    {
        Unknown,
        Male,
        Female
    }

    /// <summary>
    /// Position of a banner ad.
    /// </summary>
    public enum AdPosition
    {
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        Center
    }

    /// <summary>
    /// The native ad type that will be loaded by an `AdLoader` instance.
    /// </summary>
    public enum NativeAdType
    {
        CustomTemplate
    }
}

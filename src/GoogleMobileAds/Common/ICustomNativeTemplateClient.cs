/*
 * Accessors for a loaded custom native template ad: template id, asset names, text and image bytes
 * by asset key, plus click and impression reporting.
 */
using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// The publisher's ad (custom) client interface for CustomNativeTemplateAds.
    /// </summary>
    public interface ICustomNativeTemplateClient
    {
        string GetTemplateId();

        byte[] GetImageByteArray(string key);

        List<string> GetAvailableAssetNames();

        string GetText(string key);

        void PerformClick(string assetName);

        void RecordImpression();
    }
}

using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Platform-side access to one loaded custom native template ad. Assets are looked up by name.
    /// </summary>
    public interface ICustomNativeTemplateClient
    {
        string GetTemplateId();

        /// <summary>
        /// Gives the raw bytes of the image asset stored under the key.
        /// </summary>
        byte[] GetImageByteArray(string key);

        /// Get a list of assets available in the custom native ad.
        List<string> GetAvailableAssetNames();

        /// Get some text for the given key.
        string GetText(string key);

        /// Record a click for an asset.
        void PerformClick(string assetName);

        /// Record that the custom native ad was shown.
        void RecordImpression();
    }
}

namespace GoogleMobileAds.Common
{
    using System.Collections.Generic;

    /// <summary>
    /// This interface provides a way for SDK custom native ad template objects to
    /// make calls to methods in the Unity CustomNativeTemplateAd class.
    /// </summary>
    public interface ICustomNativeTemplateClient
    {
        /// <summary>
        /// Gets the template id of the custom native ad.
        /// </summary>
        string GetTemplateId();

        /// <summary>
        /// Get a asset image randomly for a given the asset name, in byte array
        /// format.
        /// </summary>
        byte[] GetImageByteArray(string key);

        /// <summary>
        /// Get all the available asset names.
        /// </summary>
        List<string> GetAvailableAssetNames();

        /// <summary>
        /// Given an asset name string, get the corresponding text.
        /// </summary>
        string GetText(string key);

        /// <summary>
        /// Perform the click action with an asset name.
        /// </summary>
        void PerformClick(string assetName);

        /// <summary>
        /// Record the impression.
        /// </summary>
        void RecordImpression();
    }
}

namespace GoogleMobileAds.Common
{
    using System;
    using GoogleMobileAds.Api;

    /// <summary>
    /// This interface provides a way for SDK objects to make calls to methods in
    /// the Unity AdLoader class.
    /// </summary>
    public interface IAdLoaderClient
    {
        /// <summary>
        /// Gets or sets the method that is called on an ad failed to load event.
        /// </summary>
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        /// <summary>
        /// Gets or sets the method that is called on a custom native template ad or
        /// unified native ad loaded event.
        /// </summary>
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        /// <summary>
        /// Loads the ad.
        /// </summary>
        void LoadAd(AdRequest request);
    }
}

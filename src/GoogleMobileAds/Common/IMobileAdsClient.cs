namespace GoogleMobileAds.Common
{
    /// <summary>
    /// This interface provides a way for SDK objects to make calls to methods in
    /// the Unity MobileAds class.
    /// </summary>
    public interface IMobileAdsClient
    {
        /// <summary>
        /// Init the Google AdMob App ID.
        /// </summary>
        void Initialize(string appId);
    }
}

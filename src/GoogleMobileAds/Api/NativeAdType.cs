namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents the type of the native ad.
    /// </summary>
    public enum NativeAdType
    {
        /// <summary>
        /// Custom native template ad.
        /// </summary>
        CustomTemplate
    }
}

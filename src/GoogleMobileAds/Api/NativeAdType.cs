namespace GoogleMobileAds.Api
{
    /// <summary>
    /// The type of AdMob native ad.
    /// </summary>
    public enum NativeAdType
    {
        /// <summary>
        /// A native template ad format.
        /// </summary>
        CustomTemplate
    }
}

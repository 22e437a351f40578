using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// The default value 0 is NotReady.
    /// </summary>
    public enum AdapterState
    {
        /// <summary>
        /// The adapter is not ready to serve ads.
        /// </summary>
        NotReady,

        /// <summary>
        /// The adapter is ready to serve ads.
        /// </summary>
        Ready
    }
}

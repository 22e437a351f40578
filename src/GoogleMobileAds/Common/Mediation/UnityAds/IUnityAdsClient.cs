/*
 * Contract for passing GDPR consent to the Unity Ads mediation client.
 */
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common.Mediation.UnityAds
{
    public interface IUnityAdsClient
    {
        void SetGDPRConsentMetaData(bool consent);
    }
}

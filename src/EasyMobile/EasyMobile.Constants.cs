/*
 * Enums for configuring ads: networks, ad kinds, orientation, banner placement, automatic loading,
 * child-directed treatment and consent state, plus a scale mode for a clip player.
 */
namespace EasyMobile
{
    public enum AdNetwork
    {
        None,
        AdColony,
        AdMob,
        AudienceNetwork,
        Chartboost,
        Heyzap,
        IronSource,
        MoPub,
        TapJoy,
        UnityAds
    }

    /// <summary>
    /// Each explicit value equals the same network's position in AdNetwork, so a cast between the
    /// two enums keeps the network; AdColony, Chartboost, TapJoy and UnityAds have no banner value.
    /// </summary>
    public enum BannerAdNetwork
    {
        None = 0,
        AdMob = 2,
        AudienceNetwork = 3,
        Heyzap = 5,
        IronSource = 6,
        MoPub = 7
    }

    public enum AdType
    {
        Banner,
        Interstitial,
        Rewarded
    }

    public enum AdOrientation
    {
        AdOrientationPortrait,
        AdOrientationLandscape,
        AdOrientationAll
    }

    public enum BannerAdPosition
    {
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }

    public enum AutoAdLoadingMode
    {
        None,
        LoadDefaultAds,
        LoadAllDefinedPlacements
    }

    public enum AdChildDirectedTreatment
    {
        Unspecified,
        Yes,
        No
    }

    public enum ConsentStatus
    {
        Unknown,
        Granted,
        Revoked
    }
    public enum ClipPlayerScaleMode
    {
        None,
        AutoHeight,
        AutoWidth
    }

}

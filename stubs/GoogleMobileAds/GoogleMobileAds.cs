// Stand-in for Google Mobile Ads (AdMob) and its UMP consent API: src imports these namespaces but
// uses nothing from them, so each holds one placeholder type.
namespace GoogleMobileAds { internal class __Anchor_GoogleMobileAds { } }
namespace GoogleMobileAds.Api { internal class __Anchor_GoogleMobileAdsApi { } }
namespace GoogleMobileAds.Common { internal class __Anchor_GoogleMobileAdsCommon { } }
namespace GoogleMobileAds.Ump.Api { internal class __Anchor_GoogleMobileAdsUmp { } }

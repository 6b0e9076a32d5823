/*
 * Shared ad vocabulary: string keys that label an ad by network and format, plus enums for ad
 * format, source network, lifecycle event and provider type.
 */
namespace AdsSystem {
/// <summary>
/// Constant string keys naming an ad by network and format; being const, their values are compiled
/// into every caller that uses them.
/// </summary>
public static class AdverstingType {
	public const string ADMOB_INTERSTITIAL = "admob_inter";
	/// <summary>
	/// Suffixed variants share the base key's prefix but are distinct strings, so an equality check
	/// against the base key never matches them.
	/// </summary>
	public const string ADMOB_INTERSTITIAL_FOR_FB = "admob_inter_for_fb";
	public const string ADMOB_INTERSTITIAL_FOR_ADMOB= "admob_inter_for_admob";
	public const string ADMOB_REWARDED = "admob_rewarded";
	public const string ADMOB_NATIVE = "admob_native";
	public const string ADMOB_BANNER = "admob_banner";
	public const string CHARTBOOST_INTERSTITIAL = "chartboost_inter";
	public const string FACEBOOK_NATIVE = "facebook_native";
	public const string FACEBOOK_NATIVE_FOR_FB = "facebook_native_for_fb";
	public const string FACEBOOK_NATIVE_FOR_ADMOB = "facebook_native_for_admob";
	public const string FACEBOOK_BANNER = "facebook_banner";
	public const string FACEBOOK_INTERSTITIAL = "facebook_inter";
	public const string FACEBOOK_REWARDED = "facebook_rewarded";
	public const string APPLOVIN_INTERSTITIAL = "applovin_inter";
	public const string APPLOVIN_BANNER = "applovin_banner";
	public const string STARTAPP_INTERSTITIAL = "startapp_native";
	public const string STARTAPP_BANNER = "startapp_banner";
	public const string APPNEXT_INTERSTITIAL = "appnext_inter";
	public const string APPNEXT_BANNER = "appnext_banner";
	public const string LEADBOLT_DIRECT = "leadbolt_direct";
	public const string LEADBOT_INAPP = "leadbolt_inapp";
	public const string OFFER_LINK = "offerlinks_other";
	public const string OFFER = "offers";
	public const string UNDEFINED = "";
}

/// <summary>
/// Ad formats, independent of which network serves them.
/// </summary>
public enum AD_TYPE {
	BANNER, NATIVE, REWARDED, INTER
}

/// <summary>
/// NONE stands for having no source, so callers need no nullable value.
/// </summary>
public enum AD_SOURCE {
	ADMOB, FB, APPLOVIN, UNITY, NONE
}

/// <summary>
/// Ad lifecycle notifications; declaration order fixes each member's underlying int, so reordering
/// changes any stored or serialized values.
/// </summary>
public enum AD_EVENT {
	LOADED, FAILED, IMPRESSION, CLICKED, COMPLETED, REQUEST, SHOW, HIDE, DISABLE, CLOSED, FAILEDONWATCH, INSTEAD_REWARDED
}

/// <summary>
/// A plain enum rather than flags like AdsProvider, with an explicit None.
/// </summary>
public enum ProviderType {
	AdMob, Facebook, None
}
}

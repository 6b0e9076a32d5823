/// <summary>
/// Ad network choices for requests; PreferenceUtils.GetAdRequestType maps native modes 0–4 onto the
/// first five members.
/// </summary>
public enum AdsRequestType
{
	ADMOB, FACEBOOK, ADMOB_FACEBOOK, FACEBOOK_ADMOB, RANDOM,
	UNITY, UNITY_FACEBOOK, ADMOB_UNITY, FACEBOOK_UNITY, UNITY_ADMOB
}

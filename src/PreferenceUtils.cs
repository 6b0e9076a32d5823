/*
 * Reads ad placement keys and the ad mode from an Android Java helper, passing the current
 * activity to each static call. On Android, Init must run first to create that helper. Off
 * Android, placements are empty and the mode is RANDOM.
 */
using UnityEngine;

public class PreferenceUtils : MonoBehaviour
{
    private static AndroidJavaClass _unityPlayerClass;
    private static AndroidJavaObject _unityActivity;
    private static AndroidJavaObject _utils;

    public static void Init()
    {
        if(Application.platform == RuntimePlatform.Android)
        {
            _unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            _unityActivity = _unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
            
            _utils = new AndroidJavaObject("com.galrotor.ext.ads.game.helper.PreferenceUtils");
        }
    }

    public static string GetPlacementByKey(string key)
    {
        if(Application.platform == RuntimePlatform.Android)
            return _utils.CallStatic<string>("getPlacementByKey", _unityActivity, key);

        // Non-Android callers get an empty string rather than null.
        return string.Empty;
    }

    public static AdsRequestType GetAdRequestType()
    {
        if(Application.platform == RuntimePlatform.Android)
        {
            int mode = _utils.CallStatic<int>("getAdMode", _unityActivity);
            Debug.Log("GetAdMode return: " + mode);

            // This default covers any mode outside 0–4: a mode of 7 matches no case and returns
            // RANDOM.
            AdsRequestType result = AdsRequestType.RANDOM;
            // Only five native modes are mapped, so the UNITY combinations are never produced
            // here.
            switch(mode)
            {
                case 0:
                    result = AdsRequestType.ADMOB;
                    break;
                case 1:
                    result = AdsRequestType.FACEBOOK;
                    break;
                case 2:
                    result = AdsRequestType.ADMOB_FACEBOOK;
                    break;
                case 3:
                    result = AdsRequestType.FACEBOOK_ADMOB;
                    break;
                case 4:
                    result = AdsRequestType.RANDOM;
                    break;
            }

            return result;
        }

        return AdsRequestType.RANDOM;
    }
}

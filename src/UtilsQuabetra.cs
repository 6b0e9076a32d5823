/*
 * Reports whether the device is Huawei by calling a static method on an Android Java helper class.
 * Off Android it always reports false.
 */
using UnityEngine;

public class UtilsQuabetra : MonoBehaviour
{
    private static AndroidJavaClass _unityPlayerClass;
    private static AndroidJavaObject _unityActivity;
    private static AndroidJavaObject _utils;

    /// <summary>
    /// On Android this must run before isHuawei, which calls through the _utils object created
    /// here.
    /// </summary>
    public static void Init()
    {
        if(Application.platform == RuntimePlatform.Android)
        {
            _unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            _unityActivity = _unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
            
            _utils = new AndroidJavaObject("com.paint.hit.painting.games.color.tower.gamesforkids.utils");
        }
    }

    public static bool isHuawei()
    {
        if(Application.platform == RuntimePlatform.Android)
            return _utils.CallStatic<bool>("isHuawei");

        return false;
    }
}

/*
 * Answers cohort, new-user and connectivity questions. On Android it calls static methods of a
 * Java helper, passing the current activity. Elsewhere each answer is a logged coin flip. On
 * Android, Init must run first, because every query goes through the helper object it creates.
 */
using UnityEngine;

public static class PlatformUtils
{
    private static AndroidJavaClass _unityPlayerClass;
    private static AndroidJavaObject _unityActivity;
    private static AndroidJavaObject _utils;

    /// <summary>
    /// Evaluated again on every read; Random.Range's int upper bound is exclusive, so it yields 0
    /// or 1 and is true half the time.
    /// </summary>
    static bool _randomValue => (Random.Range(0, 2) == 0);

    public static void Init()
    {
        if(Application.platform == RuntimePlatform.Android)
        {
            _unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            _unityActivity = _unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
            
            _utils = new AndroidJavaObject("com.galrotor.ext.ads.game.helper.PlatformUtils");
        }
    }

    public static bool IsFbCohort()
    {
        // CallStatic on the instance still invokes the Java class's static method, with the
        // activity as its argument.
        if(Application.platform == RuntimePlatform.Android)
            return _utils.CallStatic<bool>("isFbCohort", _unityActivity);
        

        bool isFb = _randomValue;
        Debug.Log("Fb cohort: " + isFb);
        return isFb;
    }

    public static bool IsNewUser()
    {
        if(Application.platform == RuntimePlatform.Android)
            return _utils.CallStatic<bool>("isNewUser", _unityActivity);
        

        bool isNew = _randomValue;
        Debug.Log("Is new user: " + isNew);
        return isNew;
    }

    public static bool HasInternet()
    {
        if(Application.platform == RuntimePlatform.Android)
            return _utils.CallStatic<bool>("hasInternet", _unityActivity);
        

        bool has = _randomValue;
        Debug.Log("Has internet: " + has);
        return has;
    }
}

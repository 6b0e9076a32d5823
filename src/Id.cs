/*
 * Holds one ad or service id for Android and one for iOS, and returns the one for the platform the
 * app is running on.
 */
using System;

[Serializable]
public class Id
{
    private string _androidId;
    private string _iosId;

    public Id(string androidId, string iosId)
    {
        _androidId = androidId;
        _iosId = iosId;
    }

    /// <summary>
    /// Use this constructor when both stores share one id; it fills both fields with the same
    /// string.
    /// </summary>
    public Id(string sameIds)
    {
        _androidId = sameIds;
        _iosId = sameIds;
    }

    public string UnexpectedPlatformId => "unexpected_platform";

    public string AndroidId
    {
        get => _androidId;
        set => _androidId = value;
    }

    public string IosId
    {
        get => _iosId;
        set => _iosId = value;
    }

    /// <summary>
    /// Application.platform is read on each access. Any platform other than Android and iPhone,
    /// including the editor, gets the fixed UnexpectedPlatformId string instead of either stored
    /// id.
    /// </summary>
    public string CurrentPlatformId
    {
        get
        {
            if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
            {
                return _androidId;
            }

            if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer)
            {
                return _iosId;
            }

            return UnexpectedPlatformId;
        }
    }
}

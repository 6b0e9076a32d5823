/*
 * Wraps Android helper calls for device and ad-configuration queries: Init must run first to
 * create the static Java handles, after which each method calls a static Java method, mostly
 * passing the current activity. Off Android no Java call is made; the yes/no checks return a
 * random or false result and the string and ad-mode queries return fixed defaults, except
 * GetDeviceId, which uses Unity's device identifier.
 */
using AdsSystem;
using UnityEngine;

namespace SydaRo {
	public static class Utils {
		private static AndroidJavaClass _unityPlayerClass;
		private static AndroidJavaObject _unityActivity;
		
		private static AndroidJavaObject _platformUtils;
		private static AndroidJavaObject _utils;
		private static AndroidJavaObject _preferenceUtils;

		/// <summary>
		/// Random.Range with int bounds excludes the upper bound, so it yields 0 or 1 and this is
		/// true about half the time.
		/// </summary>
		private static bool _randomValue {
			get { return Random.Range(0, 2) == 0; }
		}
		
		public static void Init() {
			if (Application.platform == RuntimePlatform.Android) {
				_unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				_unityActivity = _unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
				_platformUtils = new AndroidJavaObject("com.galrotor.ext.ads.game.helper.PlatformUtils");
				// Unlike the other helpers, this class name is built from the app's own
				// identifier.
				_utils = new AndroidJavaObject(Application.identifier + ".utils.Utils");
				_preferenceUtils = new AndroidJavaObject("com.galrotor.ext.ads.game.helper.PreferenceUtils");
			}
		}
		
		public static bool IsFbCohort() {
			if (Application.platform == RuntimePlatform.Android) {
				return _platformUtils.CallStatic<bool>("isFbCohort", _unityActivity);
			} else {
				// Outside Android the result is a coin flip, logged so the chosen value can be
				// seen.
				bool randomValue = _randomValue;
				Debug.Log("Fb cohort: " + randomValue);
                return randomValue;
			}
		}
		
		public static bool IsNewUser() {
			if (Application.platform == RuntimePlatform.Android) {
				return _platformUtils.CallStatic<bool>("isNewUser", _unityActivity);
			} else {
				bool randomValue = _randomValue;
				Debug.Log("Is new user: " + randomValue);
				return randomValue;
			}
		}

		public static bool HasInternet() {
			if (Application.platform == RuntimePlatform.Android) {
				return _platformUtils.CallStatic<bool>("hasInternet", _unityActivity);
			} else {
				bool randomValue = _randomValue;
				Debug.Log("Has internet: " + randomValue);
				return randomValue;
			}
		}
		
		public static bool IsPackageInstalled(string packageName) {
			if (Application.platform == RuntimePlatform.Android) {
				bool value = _platformUtils.CallStatic<bool>("isPackageInstalled", _unityActivity, packageName);
				UnityEngine.Debug.Log("PACKAGE " + packageName + " INSTALED : " + value);
				return value;
			} else {
				return false;
			}
		}

		public static string GetDeviceId() {
			return Application.platform == RuntimePlatform.Android
				? _platformUtils.CallStatic<string>("getDeviceId", _unityActivity)
				: SystemInfo.deviceUniqueIdentifier;
		}
		
		public static bool isHuawei() {
			// The && short-circuits, so off Android the Java handle is never touched and false is
			// returned.
			return Application.platform == RuntimePlatform.Android && _utils.CallStatic<bool>("isHuawei");
		}

		public static bool IsVirtualBtn() {
			return Application.platform == RuntimePlatform.Android && _utils.CallStatic<bool>("isVirtualBtn", _unityActivity);
		}
		
		public static string GetPlacementByKey(string key) {
			return Application.platform == RuntimePlatform.Android
				? _preferenceUtils.CallStatic<string>("getPlacementByKey", _unityActivity, key)
				: "";
		}

		/// <summary>
		/// Maps the integer ad mode from the Java preferences to AdsRequestType: for example 2
		/// gives ADMOB_FACEBOOK, and any value outside 0 to 4 keeps the RANDOM default, as does
		/// every non-Android call.
		/// </summary>
		public static AdsRequestType GetAdRequestType() {
			if (Application.platform == RuntimePlatform.Android) {
				var num = _preferenceUtils.CallStatic<int>("getAdMode", _unityActivity);
				Debug.Log("GetAdMode return: " + num);
				AdsRequestType type = AdsRequestType.RANDOM;
				switch (num) {
					case 0:
						type = AdsRequestType.ADMOB;
						break;
					case 1:
						type = AdsRequestType.FACEBOOK;
						break;
					case 2:
						type = AdsRequestType.ADMOB_FACEBOOK;
						break;
					case 3:
						type = AdsRequestType.FACEBOOK_ADMOB;
						break;
					case 4:
						type = AdsRequestType.RANDOM;
						break;
				}
				return type;
			} else {
				return AdsRequestType.RANDOM;
			}
		}
	}
}

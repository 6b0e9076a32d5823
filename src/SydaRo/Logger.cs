using AdsSystem;
using UnityEngine;

namespace SydaRo {
	/// <summary>
	/// Analytics events, written to the Unity log with Debug.Log.
	/// </summary>
	public static class Logger {
		public static void LogLevelEvent(int level, GAME_EVENT gameEvent) {
			Debug.Log("Level event: " + gameEvent + " level " + level);
		}

		public static void LogAdEvent(AD_SOURCE source, AD_TYPE type, AD_EVENT adEvent, string placementId) {
			Debug.Log("Ad event: " + source + " " + type + " " + adEvent + " " + placementId);
		}

		public static void LogFacebookEvent(string eventName) {
			Debug.Log("Facebook event: " + eventName);
		}

		public static void LogGameEvent(GAME_ACTION action) {
			Debug.Log("Game event: " + action);
		}

		/// <summary>
		/// Written as a plain log line, so UnityErrorTracker does not see it again.
		/// </summary>
		public static void LogError(ERROR_TYPE type, string condition, string stackTrace) {
			Debug.Log("Error event: " + type + " " + condition);
		}
	}
}

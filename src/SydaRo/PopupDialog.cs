/*
 * Shows a native Android popup and closes the app through Java interop, building the Java handles
 * and one shared UnityDialogListener on first use; on other platforms both public calls do
 * nothing.
 */
using System;
using UnityEngine;

namespace SydaRo {
	public class PopupDialog
	{
		private static AndroidJavaClass _unityPlayerClass;
		private static AndroidJavaObject _unityActivity;
		private static UnityDialogListener _dialog;

		private static bool _inited;

		private static void Init()
		{
			// The flag is set only on Android, so elsewhere the handles stay null and each public
			// call checks the platform again before using them.
			if (Application.platform == RuntimePlatform.Android && !_inited) {
				_inited = true;
				_unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				_unityActivity = _unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
				_dialog = new UnityDialogListener();
			}
		}

		public static void CloseApp()
		{
			Init();
			
			if (Application.platform == RuntimePlatform.Android) {
				_unityActivity.CallStatic("close", _unityActivity);
			}
		}
		
		public static void Show(string massage, Action positive = null, Action negative = null)
		{
			Init();

			if (Application.platform == RuntimePlatform.Android)
			{
				_dialog.ShowDialogPopup(massage, positive, negative);
			}
		}
	}
}

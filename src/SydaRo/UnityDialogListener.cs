/*
 * Serves as the Java-side callback object for a native popup: ShowDialogPopup passes itself to the
 * Java helper, and the Java code calls OnPositiveBtnClick or OnNegativeBtnClick, which raise the
 * C# events holding the caller's actions.
 */
using System;

namespace SydaRo {
	public class UnityDialogListener : UnityEngine.AndroidJavaProxy
	{
		public event Action PositiveBtnClickEvent;
		public event Action NegativeBtnClickEvent;
		
		private UnityEngine.AndroidJavaClass _unityPlayerClass;
		private UnityEngine.AndroidJavaObject _unityActivity;
		
		private UnityEngine.AndroidJavaObject _utils;

		public UnityDialogListener() : base("com.galrotor.ext.ads.game.helper.UnityDialogListener")
		{
			_unityPlayerClass = new UnityEngine.AndroidJavaClass("com.unity3d.player.UnityPlayer");
			_unityActivity = _unityPlayerClass.GetStatic<UnityEngine.AndroidJavaObject>("currentActivity");
			_utils = new UnityEngine.AndroidJavaObject("com.galrotor.ext.ads.game.helper.PlatformUtils");
		}

		public void ShowDialogPopup(string massage, Action positive, Action negative) {
			_utils.CallStatic("showDialogPopup", _unityActivity, this, massage);
			// Clearing both events first means each popup fires only its own actions, not those of
			// earlier popups; a null action leaves that button without a handler.
			PositiveBtnClickEvent = null;
			NegativeBtnClickEvent = null;
			PositiveBtnClickEvent += positive;
			NegativeBtnClickEvent += negative;
		}
		
		public void OnPositiveBtnClick() {
			PositiveBtnClickEvent?.Invoke();
		}
		
		public void OnNegativeBtnClick() {
			NegativeBtnClickEvent?.Invoke();
		}
	}
}

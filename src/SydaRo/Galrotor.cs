namespace SydaRo {
	/// <summary>
	/// Start-up of the SydaRo helpers; later calls do nothing.
	/// </summary>
	public static class Galrotor {
		private static bool _inited;

		/// <summary>
		/// Starts UnityErrorTracker and hands its errors to the Logger.
		/// </summary>
		public static void Init() {
			if (_inited) {
				return;
			}

			_inited = true;
			Utils.Init();
			UnityErrorTracker.Instance.Init();
			UnityErrorTracker.Instance.OnLogError += Logger.LogError;
		}
	}
}

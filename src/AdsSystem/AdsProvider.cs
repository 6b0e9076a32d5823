using System;

namespace AdsSystem {
	[Flags]
	public enum AdsProvider {
		ADMOB, // Google ads
		ADINCUBE,
	}
}

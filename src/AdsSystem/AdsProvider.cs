/*
 * Ad providers as bit flags, so several can be combined with | in one value.
 */
using System;

namespace AdsSystem {
	[Flags]
	public enum AdsProvider {
		ADMOB = 1, // Google ads
		ADINCUBE = 2,
	}
}

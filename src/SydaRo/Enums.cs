/*
 * Event, action and error kinds that Logger names in its log lines.
 */
namespace SydaRo {
	public enum GAME_EVENT {
		RESTART,
		PASSLEVEL
	}

	public enum GAME_ACTION {
		REMOVE_ADS_CLICK
	}

	public enum ERROR_TYPE {
		ERROR,
		EXCEPTION
	}
}

/*
 * Static relay for ad lifecycle events. Each LogEvent overload writes a line to the Unity console
 * and raises its own event: one for plain events, one carrying a placement id, and one carrying an
 * error and a placement id. The three events start with an empty handler, so they can be raised
 * with no subscribers.
 */
using UnityEngine;

namespace AdsSystem
{
    public static class AdsLogger
    {
        public static event AdsEventHandler OnLogEvent = (a, b, s) => { };
        public static event AdsEventHandlerWithPlacement OnLogEventWithPlacement = (a, b, s, d) => { };
        public static event AdsEventHandlerWithError OnLogEventWithError = (a, b, s, e, d) => { };

        public static void LogEvent(AD_SOURCE source, AD_TYPE type, AD_EVENT @event)
        {
            LocalLog(source + ": " + type + " : " + @event);

            if (OnLogEvent != null) OnLogEvent(source, type, @event);
        }

        public static void LogEvent(AD_SOURCE source, AD_TYPE type, AD_EVENT @event, string placementId)
        {
            LocalLog(source + ": " + type + " : " + @event);

            if (OnLogEventWithPlacement != null) OnLogEventWithPlacement(source, type, @event, placementId);
        }

        public static void LogEvent(
            AD_SOURCE source,
            AD_TYPE type,
            AD_EVENT @event,
            string error, 
            string placementId)
        {
            // Only this overload adds extra text to the console line; placement ids reach
            // subscribers but are never logged.
            LocalLog(source + ": " + type + " : " + @event + " = " + error);

            if (OnLogEventWithError != null) OnLogEventWithError(source, type, @event, error, placementId);
        }

        private static void LocalLog(string massage)
        {
            Debug.Log(massage);
        }
    }
}

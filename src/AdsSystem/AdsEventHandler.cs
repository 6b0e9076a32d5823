/*
 * Three delegate shapes for ad events: source, type and event, then optionally a placement id, or
 * an error text followed by the id.
 */
namespace AdsSystem
{
    public delegate void AdsEventHandler(AD_SOURCE source, AD_TYPE type, AD_EVENT @event);

    public delegate void AdsEventHandlerWithPlacement(AD_SOURCE source, AD_TYPE type, AD_EVENT @event, string placementId);

    public delegate void AdsEventHandlerWithError(AD_SOURCE source, AD_TYPE type, AD_EVENT @event, string error, string placementId);
}

/*
 * Size and screen-position choices for banner ad requests.
 */
namespace AdsSystem
{
    public enum BannerSize
    {
        SMART_BANNER
    }

    public enum BannerPosition
    {
        TOP, TOP_LEFT, TOP_RIGHT, BOTTOM, BOTTOM_LEFT, BOTTOM_RIGHT
    }
}

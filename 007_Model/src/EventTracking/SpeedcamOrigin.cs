/*
 * Defines three enum values, numbered 0, 1 and 2 by declaration order.
 */
namespace Model.EventTracking
{
    public enum SpeedcamOrigin
    {
        OnlinePremium,
        OnlineCommunity,
        Offline
    }
}

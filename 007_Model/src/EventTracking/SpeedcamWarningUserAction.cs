/*
 * Defines three enum values; default numbering gives Close 0, Confirm 1, Dismiss 2.
 */
namespace Model.EventTracking
{
    public enum SpeedcamWarningUserAction
    {
        Close,
        Confirm,
        Dismiss
    }
}

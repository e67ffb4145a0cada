/*
 * Declares a delegate type that takes no arguments and returns nothing, so handlers receive no
 * details about the event.
 */
namespace SpeedcamApp.AndroidComponents
{
    public delegate void CrashDetectedHandler();
}

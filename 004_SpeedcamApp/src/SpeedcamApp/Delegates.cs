/*
 * Internal callback signatures: one carries an active flag, the other takes no arguments.
 */
namespace SpeedcamApp
{
    internal delegate void ActiveStateChangedHandler(bool active);

    internal delegate void CallbackHandler();
}

/*
 * Declares a delegate type that takes no arguments and returns nothing, so a handler learns only
 * that the event happened.
 */
namespace AndroidServices
{
    public delegate void OverlayClick();
}

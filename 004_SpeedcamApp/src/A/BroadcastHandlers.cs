namespace A
{
    /// <summary>
    /// A broadcast action arrived.
    /// </summary>
    public delegate void ActionReceivedHandler();

    /// <summary>
    /// One of a pair of broadcast actions arrived: true for the first, false for the second.
    /// </summary>
    public delegate void ScreenStateChangedHandler(bool state);
}

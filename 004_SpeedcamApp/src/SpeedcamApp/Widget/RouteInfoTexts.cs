namespace SpeedcamApp.Widget
{
    /// <summary>
    /// The short texts RouteInfo builds its time labels from: the unit after days, hours and
    /// minutes ("1d 2h 5min"), the sign in front of a delay ("+5min"), and the mark in the
    /// warnings text that the warning count replaces.
    /// </summary>
    internal static class RouteInfoTexts
    {
        public const string Dd = "d ";
        public const string Hh = "h ";
        public const string Mm = "min";
        public const string Wait = "+";
        public const string Plus = "+";
    }
}

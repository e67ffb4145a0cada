namespace SpeedcamApp.Localization
{
    /// <summary>
    /// Unit labels for the warning distance. The distance is rounded by
    /// UnitConversionUtils.RoundDistance, which gives metres in the metric system and yards in the
    /// imperial one, so the labels name those units.
    /// </summary>
    internal static class Messages
    {
        public const string ModificationSpeedUnit = "m";
        public const string ModificationSpeedUnitMPH = "yd";
    }
}

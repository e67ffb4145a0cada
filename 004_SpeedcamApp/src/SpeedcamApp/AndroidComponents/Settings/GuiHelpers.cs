using System;
using Model;
using Utils;

namespace SpeedcamApp.AndroidComponents.Settings
{
    /// <summary>
    /// Conversions of values shown and stored by the settings screens.
    /// </summary>
    public static class GuiHelpers
    {
        /// <summary>
        /// A speed-limit tolerance stored in the other unit, converted into the given unit and then
        /// fitted to the values the tolerance picker offers for it. For example, +10 mph becomes
        /// +16 km/h, stored as +15 km/h.
        /// </summary>
        public static int GetSpeedForCurrentUnit(int speed, UnitSystem unitSystem)
        {
            double converted = unitSystem == UnitSystem.Metric
                ? UnitConversionUtils.MsToKmH(UnitConversionUtils.MpHToMS(speed, false), false)
                : UnitConversionUtils.MsToMpH(UnitConversionUtils.KmHToMs(speed, false), false);

            return SpeedlimitPickerDialog.GetSaveSpeedLimitOffset((int)Math.Round(converted), unitSystem);
        }
    }
}

/*
 * Dialog that picks a speed limit offset with a slider and saves it to the user settings when OK
 * is pressed. The mode that is stored when the dialog is created picks the range and the unit: a
 * fixed amount in km/h or mph, or a percentage. Because a SeekBar only counts up from zero, the
 * slider position is offset by the range minimum, and the chosen value is rebuilt from it on every
 * move.
 */
using System;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Contracts;
using AndroidServices;
using Model;

namespace SpeedcamApp.AndroidComponents.Settings
{
    public class SpeedlimitSlider : DialogFragment
    {
        /// <summary>
        /// Context passed in by the caller, used both to inflate the layout and to build the
        /// dialog.
        /// </summary>
        private readonly Context mContext;
        private readonly UserSettingsManager userSettingsManager;
        private SeekBar mSeekBar;
        private TextView mValueText;
        /// <summary>
        /// Value in settings units, kept inside mMin to mMax; the slider position is this value
        /// minus mMin.
        /// </summary>
        private int mValue;
        private int mMin;
        private int mMax = 100;
        private string mValueUnit;

        public SpeedlimitSlider(Context context, UserSettingsManager userSettingsManager)
        {
            this.mContext = context;
            this.userSettingsManager = userSettingsManager;
        }

        /// <summary>
        /// Limits the current value to the range. For example, min -10, max 30 and current 45 give
        /// 30. A max below min is raised to min, so the range is never empty.
        /// </summary>
        public void SetValues(int min, int max, int current, string valueText)
        {
            this.mMin = min;
            this.mMax = Math.Max(min, max);
            this.mValue = Math.Max(this.mMin, current);
            this.mValue = Math.Min(this.mValue, this.mMax);

            this.mValueUnit = valueText;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            LayoutInflater inflater = (LayoutInflater)this.mContext.GetSystemService(Android.Content.Context.LayoutInflaterService);
            View v = inflater.Inflate(Resource.Layout.PreferenceSlider, null);
                        
            if (this.userSettingsManager.SpeedAlertState == SpeedAlertState.RealFixedDiff)
            {
                if (this.userSettingsManager.UnitSystem == UnitSystem.Metric)
                {
                    // Metric fixed amounts range from -10 to 30 km/h, and imperial ones from -5 to
                    // 20 mph. Percentages range from -10 to 20.
                    this.SetValues(-10, 30, this.userSettingsManager.SpeedLimitValue, Resources.GetString(Resource.String.label_kmh));
                }
                else
                {
                    this.SetValues(-5, 20, this.userSettingsManager.SpeedLimitValue, Resources.GetString(Resource.String.label_mph));
                }
            }
            else
            {
                this.SetValues(-10, 20, this.userSettingsManager.SpeedLimitPercent, "%");
            }

            if (v != null)
            {
                this.mValueText = v.FindViewById<TextView>(Resource.Id.speedlimit_value);
                if (this.mValueText != null)
                {
                    // The label starts at the clamped value, which may differ from the stored one
                    // if the stored one was out of range.
                    this.mValueText.Text = this.mValue + " " + this.mValueUnit;
                }
                this.mSeekBar = (SeekBar)v.FindViewById(Resource.Id.speedlimit_slider);
                // Moves the range so that it starts at zero. For -10 to 30 with value 5, Max
                // becomes 40 and Progress becomes 15.
                this.mSeekBar.Max = this.mMax - this.mMin;
                this.mSeekBar.Progress = this.mValue - this.mMin;
                this.mSeekBar.ProgressChanged += SeekBar_ProgressChanged;
            }

            AlertDialog.Builder builder = new AlertDialog.Builder(this.mContext);
            builder.SetTitle(Resource.String.label_speedlimit)
                .SetView(v)
                .SetNegativeButton(Resource.String.general_cancel, (s, e) =>
                {
                })
                .SetPositiveButton(Resource.String.general_okay, (ss, ee) =>
                {
                    // The mode is checked again when OK is pressed, and the matching setting
                    // receives the value.
                    if(this.userSettingsManager.SpeedAlertState == SpeedAlertState.RealFixedDiff)
                    {
                        this.userSettingsManager.SpeedLimitValue = this.mValue;
                    }
                    else
                    {
                        this.userSettingsManager.SpeedLimitPercent = this.mValue;
                    }
                });

            return builder.Create();
        }

        void SeekBar_ProgressChanged(object sender, SeekBar.ProgressChangedEventArgs e)
        {
            // Turns the position back into a value. Progress 15 with mMin -10 gives 5.
            this.mValue = this.mMin + e.Progress;
            if (this.mValueText != null)
            {
                this.mValueText.Text = this.mValue + " " + this.mValueUnit;
            }
        }
    }
}

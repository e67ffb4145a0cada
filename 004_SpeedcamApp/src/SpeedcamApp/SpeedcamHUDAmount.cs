/*
 * Base for dialogs that let the user pick a distance, in meters or feet, from a scrolling number
 * list. Subclasses build the dialog in OnCreateDialog. They must set minValue, maxValue, step and
 * selectedIndex before calling InitializePicker on the dialog's view, which fills the NumberPicker
 * from GetValues.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidServices;
using Model;
using System.Collections.Generic;
using Java.Lang;
namespace SpeedcamApp
{
    internal abstract class SpeedcamHUDAmount : DialogFragment
    {
        internal const int DefaultStep = 5;
        internal readonly global::Android.Content.Context context;
        internal Model.UnitSystem units;
        /// <summary>
        /// An index into the GetValues list, not the distance itself; e.g. with minValue 100 and
        /// step 5, index 2 selects 110.
        /// </summary>
        internal int selectedIndex;
        internal int minValue;
        internal int maxValue;
        public abstract override Dialog OnCreateDialog(global::Android.OS.Bundle savedState);
        internal int step = 5;

        public SpeedcamHUDAmount(Context context, UnitSystem units) {
            this.context = context;
            this.units = units;
        }

        internal void InitializePicker(View view) {
            NumberPicker numberPicker = view.FindViewById<NumberPicker>(Resource.Id.pickdistance);
            TextView textView = view.FindViewById<TextView>(Resource.Id.speedcamdialogamounttext);
            List<string> list = this.GetValues();
            if (this.units == global::Model.UnitSystem.Metric) {
                textView.Text = base.Resources.GetString(Resource.String.meters);
            }
            else {
                textView.Text = base.Resources.GetString(Resource.String.Feet);
            }
            for (int i = 0; i < numberPicker.ChildCount; i++) {
                global::Android.Widget.EditText editText = numberPicker.GetChildAt(i) as global::Android.Widget.EditText;
                if (editText != null) {
                    // The unit label is sized to half the text size of the picker's first EditText
                    // child, in pixels.
                    textView.SetTextSize(global::Android.Util.ComplexUnitType.Px, editText.TextSize / 2f);
                    break;
                }
            }
            numberPicker.MinValue = 0;
            // The picker's values are the indices 0 to Count-1, with the strings shown in their
            // place.
            numberPicker.MaxValue = list.Count - 1;
            numberPicker.Value = this.selectedIndex;
            numberPicker.SetDisplayedValues(list.ToArray());
            numberPicker.WrapSelectorWheel = false;
        }

        /// <summary>
        /// Lists minValue to maxValue inclusive in steps of step, e.g. 100, 105, 110 for 100 to 110
        /// with step 5; a max that is not on a step boundary is left out, so 100 to 112 also ends
        /// at 110.
        /// </summary>
        internal virtual List<string> GetValues() {
            List<string> list = new List<string>();
            for (int i = this.minValue; i <= this.maxValue; i += this.step) {
                list.Add(i.ToString("0.#"));
            }
            return list;
        }
    }
}

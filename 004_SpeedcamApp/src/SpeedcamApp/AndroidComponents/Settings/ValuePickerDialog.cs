/*
 * Base dialog for a number picker over a fixed list of texts. Subclass constructors set min, max
 * and value, the starting index, and their OnCreateDialog calls SetupView, which sizes the picker
 * from CreateValueTexts so index 0 to count - 1 maps to one text each; subclasses may override the
 * texts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Model;

namespace SpeedcamApp.AndroidComponents.Settings {
	internal abstract class ValuePickerDialog : DialogFragment {
		protected int min;
		protected int max;
		/// <summary>
		/// Subclass save handlers multiply the picker index by a literal 5, so this step must stay
		/// in line with them.
		/// </summary>
		protected int steps = 5;
		/// <summary>
		/// Picker index, not the setting value itself.
		/// </summary>
		protected int value;

		protected readonly Context context;
		protected readonly UnitSystem unitType;

		protected ValuePickerDialog(Context context, UnitSystem unitType) : base() {
			this.context = context;
			this.unitType = unitType;
		}

		protected void SetupView(View view) {
			NumberPicker picker = view.FindViewById<NumberPicker>(Resource.Id.picker);

			List<string> values = CreateValueTexts();
			picker.MinValue = 0;
			// The range comes from the text count, so an override of CreateValueTexts also sets
			// how many positions exist.
			picker.MaxValue = values.Count - 1;
			picker.SetDisplayedValues(values.ToArray());
			picker.Value = value;
			// The wheel stops at both ends instead of wrapping from the last value to the first.
			picker.WrapSelectorWheel = false;

			// https://github.com/xamarin/Xamarin.Forms/issues/1777
			picker.DescendantFocusability = DescendantFocusability.BlockDescendants;
		}

		internal virtual List<string> CreateValueTexts() {
			// One text per step from min to max inclusive: min -10, max 30 gives (40 / 5) + 1 = 9
			// texts, "-10" to "30".
			return Enumerable.Range(0, ((max - min) / steps) + 1).Select(i => (min + i * steps).ToString()).ToList();
		}
	}
}

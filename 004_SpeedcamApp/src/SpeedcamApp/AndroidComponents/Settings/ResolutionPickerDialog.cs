/*
 * Number picker dialog for the distance resolution, stored through
 * UserSettingsManager.SpeedAlertValue. The constructor picks a 40–150 range for metric or 25–95
 * otherwise and turns the current value into a picker index; OnCreateDialog inflates the shared
 * picker layout, lets SetupView fill it, and on Save turns the chosen index back into a value.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Model;
using SpeedcamApp.Activities;

namespace SpeedcamApp.AndroidComponents.Settings {
	internal class ResolutionPickerDialog : ValuePickerDialog {
		public const int MinKm = 40;
		public const int MaxKm = 150;

		public const int MinMi = 25;
		public const int MaxMi = 95;
		

		public ResolutionPickerDialog(Context context, UnitSystem unitType, int currentValue) : base(context, unitType) {
			if (unitType == UnitSystem.Metric) {
				min = MinKm;
				max = MaxKm;
			} else {
				min = MinMi;
				max = MaxMi;
			}

			// Clamps into range, then maps to an index in steps of 5 with integer division: metric
			// 73 gives (73 - 40) / 5 = 6, shown as 70, and 200 clamps to 150, index 22, the last
			// one.
			value = (Math.Min(Math.Max(currentValue, min), max) - min) / steps;
		}
		
		public override Dialog OnCreateDialog(Bundle savedState) {
			// get the layout inflater
			var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
			// Inflate and set the layout for the dialog
			// Pass null as the parent view because its going in the dialog layout
			var view = inflater.Inflate(Resource.Layout.dialog_text_picker, null);
			SetupView(view);

			var builder = new AlertDialog.Builder(context);
			builder.SetTitle(Resource.String.prefTitle_resolutionForDistances)
				   .SetView(view)
				   .SetNegativeButton(Resource.String.lbl_cancel, (sender, args) => { })
				   .SetPositiveButton(Resource.String.lbl_save, (sender, args) => {
						// With the fragment detached there is no activity to reach the settings,
						// so nothing is saved.
						if (Activity == null) {
							return;
						}
						// Index back to value with the same step of 5: imperial index 3 saves 25 +
						// 15 = 40.
						var picker = view.FindViewById<NumberPicker>(Resource.Id.picker);
						((BaseActivity)Activity).UserSettingsManager.SpeedAlertValue = (this.unitType == UnitSystem.Metric ? MinKm : MinMi) + picker.Value * 5;
					});

			return builder.Create();
		}
	}
}

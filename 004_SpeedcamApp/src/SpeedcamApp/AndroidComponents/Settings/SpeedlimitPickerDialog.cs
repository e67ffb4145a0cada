/*
 * Number picker dialog for the speed-limit offset, stored through
 * UserSettingsManager.SpeedLimitValue. Metric uses the evenly spaced range -10 to 30 in steps of 5
 * through the base class; otherwise the picker shows the fixed MiList, and a picker index is a
 * position in that list. GetSaveSpeedLimitOffset snaps any stored value onto a selectable one.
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
using SpeedcamApp.Activities;

namespace SpeedcamApp.AndroidComponents.Settings {
	internal class SpeedlimitPickerDialog : ValuePickerDialog {
		private const int MinKm = -10;
		private const int MaxKm = 30;

		private static readonly IList<int> MiList = new List<int> { -5, -2, 0, 2, 5, 8, 10, 15, 20 };

		public SpeedlimitPickerDialog(Context context, UnitSystem unitType, int currentValue) : base(context, unitType) {
			if (unitType == UnitSystem.Metric) {
				min = MinKm;
				max = MaxKm;
				// Metric index from value: 12 gives (12 + 10) / 5 = 4, the entry +10.
				value = (Math.Min(Math.Max(currentValue, min), max) - min) / steps;

			} else {
				min = MiList.First();
				max = MiList.Last();

				var currIndex = MiList.IndexOf(currentValue);
				// A listed value maps straight to its position; any other value is clamped and
				// divided by the step, e.g. 3 gives (3 + 5) / 5 = 1, the index of -2.
				value = currIndex == -1 ? ((Math.Min(Math.Max(currentValue, min), max) - min) / steps) : currIndex;
			}
		}

		public override Dialog OnCreateDialog(Bundle savedState) {
			// get the layout inflater
			var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
			// Inflate and set the layout for the dialog
			// Pass null as the parent view because its going in the dialog layout
			var view = inflater.Inflate(Resource.Layout.dialog_text_picker, null);
			SetupView(view);

			var builder = new AlertDialog.Builder(context);
			builder.SetTitle(Resource.String.prefTitle_speedLimitOffset)
				   .SetView(view)
				   .SetNegativeButton(Resource.String.lbl_cancel, (sender, args) => { })
				   .SetPositiveButton(Resource.String.lbl_save, (sender, args) => {
						if (Activity == null) {
							return;
						}
						 var picker = view.FindViewById<NumberPicker>(Resource.Id.picker);
					   // Metric values are evenly spaced and rebuilt from the index; the imperial
					   // list is not, so its value is read from MiList at the index.
					   if (this.unitType == UnitSystem.Metric) {
							 ((BaseActivity)Activity).UserSettingsManager.SpeedLimitValue = MinKm + picker.Value * 5;
					   } else {
							 ((BaseActivity)Activity).UserSettingsManager.SpeedLimitValue = MiList[picker.Value];
					   }
				   });

			return builder.Create();
		}

		/// <summary>
		/// Imperial texts come from MiList with an explicit sign, e.g. "+5", "-2" and "0", and
		/// match it entry for entry so a picker index is a list position.
		/// </summary>
		internal override List<string> CreateValueTexts() {
			if (unitType == UnitSystem.Metric) {
				return base.CreateValueTexts();
			}
			return MiList.Select(i => i.ToString("+#;-#;0")).ToList();
		}

		/// <summary>
		/// Clamps, then rounds toward zero to a multiple of 5: metric -7 gives -5 and 13 gives 10;
		/// an unlisted imperial 17 gives 15. Every imperial result is -5, 0, 5, 10, 15 or 20, all
		/// entries of MiList.
		/// </summary>
		internal static int GetSaveSpeedLimitOffset(int value, UnitSystem unitType) {
			if (unitType == UnitSystem.Metric) {
				return Math.Min(Math.Max(value, MinKm), MaxKm) / 5 * 5;
			}
			if (!MiList.Contains(value)) {
				return Math.Min(Math.Max(value, MiList.First()), MiList.Last()) / 5 * 5;
			}
			return value;
		}
	}
}

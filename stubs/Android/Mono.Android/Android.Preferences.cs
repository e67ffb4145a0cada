// Stand-in for Mono.Android: Android.Preferences (PreferenceManager, Preference, SwitchPreference,
// ListPreference, PreferenceScreen, PreferenceFragment). Preferences come from XML resources, which the
// stand-in does not have: AddPreferencesFromResource throws Resources.NotFoundException. A preference
// keeps what is set on it and stores its value in the default shared preferences under its key.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Preferences
{
	public static class PreferenceManager
	{
		/// <summary>The preferences named "{package}_preferences", as on Android.</summary>
		public static ISharedPreferences GetDefaultSharedPreferences(Context context)
		{
			return Host.GetSharedPreferences(context.PackageName + "_preferences");
		}
	}

	public class Preference : Java.Lang.Object
	{
		public Preference(Context context)
		{
			Context = context;
		}

		public Preference(Context context, IAttributeSet attrs) : this(context) { }
		public Preference(Context context, IAttributeSet attrs, int defStyleAttr) : this(context) { }
		public Preference(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context) { }

		protected Preference(IntPtr javaReference, JniHandleOwnership transfer)
		{
		}

		public Context Context { get; }
		public string Key { get; set; }
		public string Summary { get; set; }
		public bool Enabled { get; set; } = true;
		public Intent Intent { get; set; }

		protected virtual void OnBindView(View view)
		{
		}

		/// <summary>The default shared preferences, or null when the preference has no key or context.</summary>
		internal ISharedPreferences Store
		{
			get { return Key == null || (Context ?? Application.Context) == null ? null : PreferenceManager.GetDefaultSharedPreferences(Context ?? Application.Context); }
		}
	}

	public abstract class TwoStatePreference : Preference
	{
		private bool isChecked;

		protected TwoStatePreference(Context context) : base(context) { }
		protected TwoStatePreference(Context context, IAttributeSet attrs) : base(context, attrs) { }
		protected TwoStatePreference(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
		protected TwoStatePreference(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
		protected TwoStatePreference(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		/// <summary>Stored as a boolean under the key.</summary>
		public bool Checked
		{
			get { return isChecked; }
			set
			{
				isChecked = value;
				Store?.Edit().PutBoolean(Key, value).Apply();
			}
		}
	}

	public class SwitchPreference : TwoStatePreference
	{
		public SwitchPreference(Context context) : base(context) { }
		public SwitchPreference(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public SwitchPreference(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
		public SwitchPreference(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
		protected SwitchPreference(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
	}

	public class ListPreference : Preference
	{
		private string[] entries = new string[0];
		private string[] entryValues = new string[0];
		private string value;

		public ListPreference(Context context) : base(context)
		{
		}

		/// <summary>Stored as a string under the key.</summary>
		public string Value
		{
			get { return value; }
			set
			{
				this.value = value;
				Store?.Edit().PutString(Key, value).Apply();
			}
		}

		/// <summary>The entry shown for the value, or null.</summary>
		public string Entry
		{
			get
			{
				var index = Array.IndexOf(entryValues, value);
				return index >= 0 && index < entries.Length ? entries[index] : null;
			}
		}

		public string[] GetEntries() { return entries; }
		public string[] GetEntryValues() { return entryValues; }
		public void SetEntries(string[] entries) { this.entries = entries ?? new string[0]; }
		public void SetEntryValues(string[] entryValues) { this.entryValues = entryValues ?? new string[0]; }
	}

	public abstract class PreferenceGroup : Preference
	{
		private readonly List<Preference> preferences = new List<Preference>();

		protected PreferenceGroup(Context context) : base(context)
		{
		}

		public bool RemovePreference(Preference preference)
		{
			return preferences.Remove(preference);
		}

		/// <summary>The preference of that key here or in a group inside.</summary>
		public Preference FindPreference(Java.Lang.ICharSequence key)
		{
			var name = key?.ToString();
			foreach (var preference in preferences)
			{
				if (preference.Key == name)
					return preference;
				if (preference is PreferenceGroup group && group.FindPreference(key) is Preference found)
					return found;
			}
			return null;
		}
	}

	public sealed class PreferenceScreen : PreferenceGroup
	{
		internal PreferenceScreen(Context context) : base(context)
		{
		}
	}

	/// <summary>Shows its preference screen in a list view; the screen is empty until preferences are added.</summary>
	public abstract class PreferenceFragment : Fragment
	{
		private PreferenceScreen screen;

		public PreferenceScreen PreferenceScreen
		{
			get { return screen ?? (screen = new PreferenceScreen(Activity)); }
		}

		/// <summary>The preferences are an XML resource, which the stand-in does not have.</summary>
		public void AddPreferencesFromResource(int preferencesResId)
		{
			throw new Content.Res.Resources.NotFoundException("Resource ID #0x" + preferencesResId.ToString("x"));
		}

		public Preference FindPreference(Java.Lang.ICharSequence key)
		{
			return PreferenceScreen.FindPreference(key);
		}

		public Preference FindPreference(string key)
		{
			return FindPreference(new Java.Lang.String(key));
		}

		public virtual bool OnPreferenceTreeClick(PreferenceScreen preferenceScreen, Preference preference)
		{
			return false;
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			return new ListView(inflater.Context);
		}
	}
}

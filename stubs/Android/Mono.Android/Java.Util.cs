// Stand-in for Mono.Android: Java.Util.Date, Java.Util.Locale and Java.Text.SimpleDateFormat.
using System;
using System.Globalization;

namespace Java.Util
{
	public class Date : Java.Lang.Object
	{
		internal readonly DateTime Utc;

		/// <summary>The current time.</summary>
		public Date()
		{
			Utc = DateTime.UtcNow;
		}
	}

	public sealed class Locale : Java.Lang.Object
	{
		internal readonly CultureInfo Culture;

		private Locale(CultureInfo culture)
		{
			Culture = culture;
		}

		/// <summary>The locale of the host's current culture.</summary>
		public static Locale Default
		{
			get { return new Locale(CultureInfo.CurrentCulture); }
		}
	}
}

namespace Java.Text
{
	/// <summary>
	/// Formats in the local time zone. The pattern letters y, M, d, H, m and s mean the same in
	/// Java and .NET, which are the ones the code uses.
	/// </summary>
	public class SimpleDateFormat : Java.Lang.Object
	{
		private readonly string pattern;

		public SimpleDateFormat(string pattern)
		{
			this.pattern = pattern;
		}

		public string Format(Java.Util.Date date)
		{
			return date.Utc.ToLocalTime().ToString(pattern, CultureInfo.InvariantCulture);
		}
	}
}

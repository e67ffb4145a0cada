// Stand-in for Mono.Android: Java.Util (Date, Locale, Calendar), Java.Util.Concurrent.TimeUnit and
// Java.Text.SimpleDateFormat.
using System;
using System.Globalization;
using System.Linq;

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

		internal Date(DateTime utc)
		{
			Utc = utc;
		}
	}

	public sealed class Locale : Java.Lang.Object
	{
		internal readonly CultureInfo Culture;

		private Locale(CultureInfo culture)
		{
			Culture = culture;
			Language = culture.TwoLetterISOLanguageName == "iv" ? "" : culture.TwoLetterISOLanguageName;
			Country = culture.Name.Contains('-') ? new RegionInfo(culture.Name).TwoLetterISORegionName : "";
			Variant = "";
		}

		/// <summary>A locale of the language; the host's culture data when it knows the language.</summary>
		public Locale(string language) : this(language, "", "")
		{
		}

		public Locale(string language, string country) : this(language, country, "")
		{
		}

		public Locale(string language, string country, string variant)
		{
			Language = (language ?? "").ToLowerInvariant();
			Country = (country ?? "").ToUpperInvariant();
			Variant = variant ?? "";
			Culture = Find(Country.Length == 0 ? Language : Language + "-" + Country) ?? Find(Language) ?? CultureInfo.InvariantCulture;
		}

		private static CultureInfo Find(string name)
		{
			try
			{
				return name.Length == 0 ? null : CultureInfo.GetCultureInfo(name);
			}
			catch (CultureNotFoundException)
			{
				return null;
			}
		}

		public string Language { get; }
		public string Country { get; }
		internal string Variant { get; }

		/// <summary>The language's ISO 639-2 code (three letters), or "" for none.</summary>
		public string ISO3Language
		{
			get { return Language.Length == 0 || Culture == CultureInfo.InvariantCulture ? Language : Culture.ThreeLetterISOLanguageName; }
		}

		/// <summary>The locale's name in the host's language, as the host's culture data gives it.</summary>
		public string DisplayName
		{
			get { return Culture == CultureInfo.InvariantCulture ? ToString() : Culture.DisplayName; }
		}

		/// <summary>The locale of the host's current culture.</summary>
		public static Locale Default
		{
			get { return new Locale(CultureInfo.CurrentCulture); }
		}

		/// <summary>The host's specific cultures.</summary>
		public static Locale[] GetAvailableLocales()
		{
			return CultureInfo.GetCultures(CultureTypes.SpecificCultures).Select(c => new Locale(c)).ToArray();
		}

		public override string ToString()
		{
			var text = Country.Length == 0 ? Language : Language + "_" + Country;
			return Variant.Length == 0 ? text : text + "_" + Variant;
		}
	}

	public enum CalendarField
	{
		Millisecond = 14
	}

	/// <summary>A point in time that fields can move, in the local time zone.</summary>
	public class Calendar : Java.Lang.Object
	{
		private DateTime utc = DateTime.UtcNow;

		private Calendar()
		{
		}

		/// <summary>A new calendar set to now.</summary>
		public static Calendar Instance
		{
			get { return new Calendar(); }
		}

		/// <summary>Milliseconds since 1970 (UTC).</summary>
		public long TimeInMillis
		{
			get { return new DateTimeOffset(utc).ToUnixTimeMilliseconds(); }
		}

		public void Add([Android.Runtime.GeneratedEnum] CalendarField field, int amount)
		{
			if (field == CalendarField.Millisecond)
				utc = utc.AddMilliseconds(amount);
		}
	}
}

namespace Java.Util.Concurrent
{
	public enum TimeUnit
	{
		Seconds = 1
	}
}

namespace Java.Text
{
	/// <summary>
	/// Formats and parses in the local time zone. The pattern letters y, M, d, H, m and s mean the
	/// same in Java and .NET, which are the ones the code uses.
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

		/// <summary>Throws ParseException when the text does not start with a date of the pattern.</summary>
		public Java.Util.Date Parse(string source)
		{
			if (source == null || source.Length < pattern.Length
				|| !DateTime.TryParseExact(source.Substring(0, pattern.Length), pattern, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out var local))
				throw new ParseException("Unparseable date: \"" + source + "\"", 0);
			return new Java.Util.Date(local.ToUniversalTime());
		}
	}

	public class ParseException : Java.Lang.Exception
	{
		public ParseException(string detailMessage, int errorOffset) : base(detailMessage)
		{
		}
	}
}

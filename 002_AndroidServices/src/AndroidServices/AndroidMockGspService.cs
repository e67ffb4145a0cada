using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Locations;

namespace AndroidMockGspService
{
	/// <summary>
	/// A test provider that stands in for the named provider ("gps"): the fixes pushed into it
	/// reach that provider's listeners as if the device had measured them. The device must allow
	/// mock locations.
	/// </summary>
	public class MockLocationProvider
	{
		private readonly string providerName;
		private readonly LocationManager locationManager;

		public MockLocationProvider(string providerName, ContextWrapper context)
		{
			this.providerName = providerName;
			locationManager = (LocationManager)context.GetSystemService(Context.LocationService);
			locationManager.AddTestProvider(providerName, false, true, false, false, true, true, true, Power.NoRequirement, Accuracy.Fine);
			locationManager.SetTestProviderEnabled(providerName, true);
		}

		public void PushLocation(Location location)
		{
			location.Provider = providerName;
			locationManager.SetTestProviderLocation(providerName, location);
		}
	}

	/// <summary>
	/// Replays a recorded NMEA log once, on a worker thread, through a mock provider. $GPRMC gives
	/// the position, speed, course and date; $GPGGA gives the position, altitude and HDOP. The
	/// sentences of one UTC time make one fix, and the fixes keep the pace of the recording: each
	/// comes as long after the one before as in the log, the first one after a second. Other
	/// sentences, those with a wrong checksum and those without a fix (RMC status V, GGA quality
	/// 0) are skipped. A file that cannot be read, or a fix field that is no number, ends the
	/// replay.
	/// </summary>
	public class NmeaGpsReader
	{
		private const float MetersPerSecondPerKnot = 0.514444f;

		/// <summary>Metres of horizontal accuracy per unit of HDOP, a usual user range error.</summary>
		private const float MetersPerHdop = 5f;

		private static readonly DateTime Jan1st1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		private readonly MockLocationProvider provider;
		private readonly string path;

		public NmeaGpsReader(MockLocationProvider provider, string path)
		{
			this.provider = provider;
			this.path = path;
		}

		public void Demonstrate()
		{
			Task.Run(() =>
			{
				try
				{
					long previousTime = 0;
					foreach (var fix in ReadFixes())
					{
						var gap = previousTime == 0 || fix.Time <= previousTime ? 1000 : fix.Time - previousTime;
						Thread.Sleep(TimeSpan.FromMilliseconds(gap));
						previousTime = fix.Time;
						provider.PushLocation(fix);
					}
				}
				catch
				{
					// the replay ends
				}
			});
		}

		private List<Location> ReadFixes()
		{
			var fixes = new List<Location>();
			Location fix = null;
			string fixTime = null;
			// GGA carries no date: it takes the last RMC date, or today's before the first RMC.
			var date = DateTime.UtcNow.Date;
			foreach (var line in File.ReadLines(path))
			{
				var fields = Fields(line.Trim());
				if (fields == null || fields.Length < 10 || fields[0].Length != 5)
					continue;
				var type = fields[0].Substring(2);
				bool rmc = type == "RMC";
				if ((rmc && fields[2] != "A") || (type == "GGA" && (fields[6] == "" || fields[6] == "0")) || (!rmc && type != "GGA"))
					continue;
				if (rmc && fields[9].Length == 6)
					date = DateTime.ParseExact(fields[9], "ddMMyy", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
				if (fix == null || fields[1] != fixTime)
				{
					fix = new Location(LocationManager.GpsProvider);
					fixTime = fields[1];
					fixes.Add(fix);
				}
				int at = rmc ? 3 : 2;
				fix.Latitude = Coordinate(fields[at], fields[at + 1], "S");
				fix.Longitude = Coordinate(fields[at + 2], fields[at + 3], "W");
				fix.Time = (long)(date.Add(TimeOfDay(fields[1])) - Jan1st1970).TotalMilliseconds;
				if (rmc)
				{
					if (fields[7] != "")
						fix.Speed = Number(fields[7]) * MetersPerSecondPerKnot;
					if (fields[8] != "")
						fix.Bearing = Number(fields[8]);
				}
				else
				{
					if (fields[8] != "")
						fix.Accuracy = Number(fields[8]) * MetersPerHdop;
					if (fields[9] != "")
						fix.Altitude = Number(fields[9]);
				}
			}
			return fixes;
		}

		/// <summary>
		/// The comma-separated fields of a sentence, the first being its address (e.g. "GPRMC");
		/// null when the line is no sentence or its checksum (the XOR of the characters between
		/// '$' and '*', in hex) does not match.
		/// </summary>
		private static string[] Fields(string line)
		{
			if (!line.StartsWith("$"))
				return null;
			var star = line.IndexOf('*');
			var body = star < 0 ? line.Substring(1) : line.Substring(1, star - 1);
			if (star >= 0)
			{
				var checksum = body.Aggregate(0, (sum, c) => sum ^ c);
				if (!int.TryParse(line.Substring(star + 1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var given) || given != checksum)
					return null;
			}
			return body.Split(',');
		}

		/// <summary>"ddmm.mmmm" (or "dddmm.mmmm") and its hemisphere, in degrees; south and west are negative.</summary>
		private static double Coordinate(string value, string hemisphere, string negative)
		{
			var number = double.Parse(value, CultureInfo.InvariantCulture);
			var degrees = Math.Floor(number / 100);
			var result = degrees + (number - degrees * 100) / 60;
			return hemisphere == negative ? -result : result;
		}

		/// <summary>"hhmmss.ss" as the time since midnight.</summary>
		private static TimeSpan TimeOfDay(string value)
		{
			return new TimeSpan(int.Parse(value.Substring(0, 2), CultureInfo.InvariantCulture), int.Parse(value.Substring(2, 2), CultureInfo.InvariantCulture), 0)
				+ TimeSpan.FromSeconds(double.Parse(value.Substring(4), CultureInfo.InvariantCulture));
		}

		private static float Number(string value)
		{
			return float.Parse(value, CultureInfo.InvariantCulture);
		}
	}
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Contracts;
using Model;
using SQLite;
using Utils;

namespace CommonServices
{
	/// <summary>
	/// Records trips from the GPS fixes into the trip-log database and reads them back. A trip
	/// starts with the first fix at driving speed and ends when CloseCurrentLog is called or no
	/// fix came for TripGap. Distances are in metres, speeds in m/s, times in UTC.
	/// </summary>
	public class TriplogService
	{
		/// <summary>
		/// 10 km/h; slower fixes do not start a trip.
		/// </summary>
		private const float MinDrivingSpeed = 2.77f;

		private static readonly TimeSpan TripGap = TimeSpan.FromMinutes(10);

		private static readonly DateTime Jan1st1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		private readonly ILoggingService loggingService;
		private readonly SQLiteConnection connection;
		private readonly object syncRoot = new object();
		private GpsLocation lastLocation;

		public event OnTriplogUpdateHandler OnTriplogUpdate;
		public event OnTriplogsUpdateHandler OnTriplogsUpdate;

		public TriplogService(ILoggingService loggingService, IGeoLocationService geoLocationService, INativeSQLiteHelper databaseHelper)
		{
			this.loggingService = loggingService;
			this.connection = databaseHelper.GetConnection();
			this.connection.CreateTable<TRIPLOG>();
			CurrentLogID = -1;
			geoLocationService.OnGpsLocationChanged += HandleGpsLocationChanged;
		}

		/// <summary>
		/// Id of the trip being recorded, -1 when none is.
		/// </summary>
		public int CurrentLogID { get; private set; }

		private void HandleGpsLocationChanged(GpsLocation location)
		{
			try
			{
				AddLocation(location);
			}
			catch (Exception ex)
			{
				loggingService.Error("Triplog: the fix was not recorded", ex);
			}
		}

		private void AddLocation(GpsLocation location)
		{
			if (location == null || !location.IsValid())
			{
				return;
			}
			var time = location.Time > 0 ? Jan1st1970.AddMilliseconds(location.Time) : DateTime.UtcNow;
			var point = new TripLogPoint { Location = location, Time = time };
			int updated;
			bool started = false;
			lock (syncRoot)
			{
				TRIPLOG log = CurrentLogID == -1 ? null : connection.Find<TRIPLOG>(CurrentLogID);
				if (log != null && time - log.EndTime > TripGap)
				{
					log = null;
				}
				if (log == null)
				{
					CurrentLogID = -1;
					if (location.Speed < MinDrivingSpeed)
					{
						return;
					}
					log = new TRIPLOG
					{
						StartLat = location.Lat, StartLon = location.Lon, StartTime = time,
						Points = string.Empty, Location = string.Empty, Destination = string.Empty
					};
					connection.Insert(log);
					CurrentLogID = log.Id;
					lastLocation = null;
					started = true;
				}
				if (lastLocation != null)
				{
					log.Distance += GeoUtils.DistanceBetweenPlaces(lastLocation.Lon, lastLocation.Lat, location.Lon, location.Lat);
				}
				log.EndLat = location.Lat;
				log.EndLon = location.Lon;
				log.EndTime = time;
				log.MaxSpeed = Math.Max(log.MaxSpeed, location.Speed);
				var seconds = (log.EndTime - log.StartTime).TotalSeconds;
				log.AvgSpeed = seconds > 0 ? (float)(log.Distance / seconds) : 0f;
				log.Valid = log.Distance > 0;
				log.Points += point.ToString();
				connection.Update(log);
				lastLocation = location;
				updated = log.Id;
			}
			if (started && OnTriplogsUpdate != null)
			{
				OnTriplogsUpdate();
			}
			if (OnTriplogUpdate != null)
			{
				OnTriplogUpdate(updated);
			}
		}

		/// <summary>
		/// Ends the trip being recorded; the next fix at driving speed starts a new one.
		/// </summary>
		public void CloseCurrentLog()
		{
			lock (syncRoot)
			{
				CurrentLogID = -1;
				lastLocation = null;
			}
			if (OnTriplogsUpdate != null)
			{
				OnTriplogsUpdate();
			}
		}

		/// <summary>
		/// Sum of the distances of all trips, in metres.
		/// </summary>
		public double GetAllDistance()
		{
			lock (syncRoot)
			{
				return connection.Table<TRIPLOG>().ToList().Sum(x => x.Distance);
			}
		}

		/// <summary>
		/// All trips, the newest first.
		/// </summary>
		public IEnumerable<TripLog> GetLogs()
		{
			lock (syncRoot)
			{
				return connection.Table<TRIPLOG>().OrderByDescending(x => x.StartTime).ToList().Select(ToTripLog).ToList();
			}
		}

		public TripLog GetTriplog(int id)
		{
			lock (syncRoot)
			{
				var log = connection.Find<TRIPLOG>(id);
				return log == null ? null : ToTripLog(log);
			}
		}

		/// <summary>
		/// The recorded points of a trip, or null for an unknown id.
		/// </summary>
		public IEnumerable<TripLogPoint> GetLogPoints(int id)
		{
			lock (syncRoot)
			{
				var log = connection.Find<TRIPLOG>(id);
				return log == null ? null : TripLogPoint.PointsFromString(log.Points).ToList();
			}
		}

		public void DeleteTriplogs(IEnumerable<int> ids)
		{
			lock (syncRoot)
			{
				foreach (var id in ids)
				{
					connection.Delete<TRIPLOG>(id);
					if (id == CurrentLogID)
					{
						CurrentLogID = -1;
						lastLocation = null;
					}
				}
			}
			if (OnTriplogsUpdate != null)
			{
				OnTriplogsUpdate();
			}
		}

		/// <summary>
		/// First line of the CSV export; distance and speeds are in the units of unitSystem.
		/// </summary>
		public static string GetExportFileHeader(UnitSystem unitSystem)
		{
			return unitSystem == UnitSystem.Imperial
				? "Id,Start,End,From,To,Distance (mi),Max speed (mph),Average speed (mph)"
				: "Id,Start,End,From,To,Distance (km),Max speed (km/h),Average speed (km/h)";
		}

		/// <summary>
		/// One CSV line of a trip, in the column order of GetExportFileHeader.
		/// </summary>
		public static string GetTripLogExportLine(TripLog tripLog, UnitSystem unitSystem)
		{
			bool imperial = unitSystem == UnitSystem.Imperial;
			double distance = tripLog.Distance / (imperial ? 1609.344 : 1000.0);
			Func<float, double> speed = x => imperial ? UnitConversionUtils.MsToMpH(x, false) : UnitConversionUtils.MsToKmH(x, false);
			return string.Join(",", new[]
			{
				tripLog.Id.ToString(CultureInfo.InvariantCulture),
				tripLog.StartTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
				tripLog.EndTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
				Quote(string.IsNullOrEmpty(tripLog.Location) ? Position(tripLog.StartLocation) : tripLog.Location),
				Quote(string.IsNullOrEmpty(tripLog.Destination) ? Position(tripLog.EndLocation) : tripLog.Destination),
				distance.ToString("0.00", CultureInfo.InvariantCulture),
				speed(tripLog.MaxSpeed).ToString("0.0", CultureInfo.InvariantCulture),
				speed(tripLog.AvgSpeed).ToString("0.0", CultureInfo.InvariantCulture)
			});
		}

		private static string Position(GpsLocation location)
		{
			return GeoUtils.FormatLatitude(location.Lat) + " " + GeoUtils.FormatLongitude(location.Lon);
		}

		private static string Quote(string text)
		{
			return "\"" + text.Replace("\"", "\"\"") + "\"";
		}

		private static TripLog ToTripLog(TRIPLOG x)
		{
			return new TripLog
			{
				Id = x.Id,
				Location = x.Location,
				Destination = x.Destination,
				Distance = x.Distance,
				StartLocation = new GpsLocation { Lat = x.StartLat, Lon = x.StartLon },
				EndLocation = new GpsLocation { Lat = x.EndLat, Lon = x.EndLon },
				StartTime = DateTime.SpecifyKind(x.StartTime, DateTimeKind.Utc),
				EndTime = DateTime.SpecifyKind(x.EndTime, DateTimeKind.Utc),
				MaxSpeed = x.MaxSpeed,
				AvgSpeed = x.AvgSpeed,
				Valid = x.Valid
			};
		}

		/// <summary>
		/// A row of the trip-log table; the points are kept as the text of TripLogPoint.ToString.
		/// </summary>
		private class TRIPLOG
		{
			[PrimaryKey, AutoIncrement]
			public int Id { get; set; }
			public string Location { get; set; }
			public string Destination { get; set; }
			public double Distance { get; set; }
			public double StartLat { get; set; }
			public double StartLon { get; set; }
			public double EndLat { get; set; }
			public double EndLon { get; set; }
			public DateTime StartTime { get; set; }
			public DateTime EndTime { get; set; }
			public float MaxSpeed { get; set; }
			public float AvgSpeed { get; set; }
			public bool Valid { get; set; }
			public string Points { get; set; }
		}
	}
}

/*
 * Stores one planned route's endpoints and its trip data, taken from a GoogleDirectionResponse,
 * and round-trips it through JSON with Newtonsoft. Static helpers turn second counts and warning
 * counts into display text from Android resources and RouteInfoTexts suffixes.
 */
using System;
using System.Collections.Generic;
using Model;
using Android.Content.Res;
using CommonServices;
using Android.Content;
using A;
using Android.Content.PM;
using Newtonsoft.Json;
using Android.App;

namespace SpeedcamApp.Widget
{
	[PreserveAttribute (AllMembers = true)]
	public class RouteInfo
	{
		public DateTime? StartTime;
		public string StartPlaceID;
		public string EndPlaceID;
		public double StartLat, StartLon, EndLat, EndLon;
		public long RouteTime;
		public long DelayTime;
		public long WarningsCount;
		public string EncodedOverviewRoute;
		public List<string> EncodedRouteSteps = new List<string>();

		public RouteInfo()
		{

		}

		/// <summary>
		/// When direction is null only the endpoints are set, so StartTime stays null and
		/// EncodedRouteSteps keeps its empty list.
		/// </summary>
		public RouteInfo(string startPlace, double startLat, double startLon, string endPlace, double endLat, 
			double endLon, GoogleDirectionResponse direction, long warningsCount)
		{
			StartPlaceID = startPlace;
			EndPlaceID = endPlace;
			StartLat = startLat;
			StartLon = startLon;
			EndLat = endLat;
			EndLon = endLon;

			if (direction != null)
			{
				RouteTime = direction.GetRouteTime ();
				DelayTime = direction.GetDelayTime ();
				WarningsCount = warningsCount;
				EncodedOverviewRoute = direction.GetOverviewPolyline ();
				EncodedRouteSteps = direction.GetRouteSteps ();
				// Local wall-clock time of building the route, not a UTC value.
				StartTime = DateTime.Now;
			}
		}


		public string ToJson()
		{
			return JsonConvert.SerializeObject (this);
		}

		/// <summary>
		/// Any deserialization failure yields null instead of an exception, so callers must check
		/// for null.
		/// </summary>
		public static RouteInfo CreateFromJson(string jsonObj)
		{
			try{ 
				return JsonConvert.DeserializeObject <RouteInfo> (jsonObj);
			}
			catch{
				return null;
			}
		}

		/// <summary>
		/// Returns resource text for zero (empty when res is null); otherwise days, hours and
		/// minutes, with seconds dropped.
		/// </summary>
		public static string GetTravelTime(Resources res, long travelSeconds)
		{
			if (travelSeconds == 0)
				return res == null ? string.Empty : (string) res.GetText (Resource.String.pref_travel_route_0);

			var travelTime = string.Empty;
			// One minute is always added, so 90 seconds becomes 2m30s and shows as 2 plus the Mm
			// suffix.
			var tTime = TimeSpan.FromSeconds (travelSeconds) + TimeSpan.FromMinutes (1);
			// Days appear only above 23 total hours; Hours is then the 0–23 remainder.
			if (tTime.TotalHours > 23)
				travelTime += tTime.Days + RouteInfoTexts.Dd;

			if (tTime.Hours != 0) 
				travelTime += tTime.Hours + RouteInfoTexts.Hh;

			if (tTime.Minutes != 0) 
				travelTime += tTime.Minutes + RouteInfoTexts.Mm;

			return travelTime;
		}

		public static string GetDelayTime(Resources res, long delaySeconds)
		{
			if (delaySeconds == 0)
				return res == null ? string.Empty : (string) res.GetText (Resource.String.pref_travel_route_1);

			var delayTime = RouteInfoTexts.Wait;
			var tTime = TimeSpan.FromSeconds (delaySeconds);
			// Only delays under a minute are bumped: 30 seconds becomes 1m30s and shows as Wait,
			// 1, Mm, while 90 seconds shows 1 minute.
			if (delaySeconds < 60)
				tTime = tTime + TimeSpan.FromMinutes (1);

			if (tTime.TotalHours > 23)
				delayTime += tTime.Days + RouteInfoTexts.Dd;

			if (tTime.Hours != 0) 
				delayTime += tTime.Hours + RouteInfoTexts.Hh;

			if (tTime.Minutes != 0) 
				delayTime += tTime.Minutes + RouteInfoTexts.Mm;

			return delayTime;
		}

		public static string GetWarningsCount(Resources res, long warnCount)
		{
			if (warnCount == 0)
				return res == null ? string.Empty : (string) res.GetText (Resource.String.pref_travel_route_2);
			
			// The RouteInfoTexts.Plus placeholder in the resource text is replaced by the count.
			return res.GetText (Resource.String.pref_travel_route_3)
				.Replace (RouteInfoTexts.Plus, warnCount.ToString ());
		}
	}
}

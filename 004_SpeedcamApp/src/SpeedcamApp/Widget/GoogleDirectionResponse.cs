using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace SpeedcamApp.Widget
{
    /// <summary>
    /// The Directions API answer, reduced to what a RouteInfo keeps. Only the first route is read;
    /// its legs are summed, so a route with stopovers counts as one trip.
    /// </summary>
    public class GoogleDirectionResponse
    {
        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("routes")]
        public List<Route> Routes { get; set; }

        /// <summary>
        /// Expected driving time in seconds: the time in current traffic where the answer has it,
        /// otherwise the usual time.
        /// </summary>
        public long GetRouteTime()
        {
            return Legs().Sum(leg => (leg.DurationInTraffic ?? leg.Duration)?.Value ?? 0L);
        }

        /// <summary>
        /// Seconds that traffic adds to the usual time; zero when traffic makes it no slower or the
        /// answer has no traffic time.
        /// </summary>
        public long GetDelayTime()
        {
            long delay = Legs().Sum(leg => leg.DurationInTraffic == null || leg.Duration == null ? 0L : leg.DurationInTraffic.Value - leg.Duration.Value);
            return delay > 0 ? delay : 0L;
        }

        /// <summary>
        /// Encoded polyline of the whole route, or null.
        /// </summary>
        public string GetOverviewPolyline()
        {
            var route = FirstRoute();
            return route == null || route.OverviewPolyline == null ? null : route.OverviewPolyline.Points;
        }

        /// <summary>
        /// Encoded polylines of every step, in driving order. Steps without a polyline are left
        /// out.
        /// </summary>
        public List<string> GetRouteSteps()
        {
            return Legs()
                .Where(leg => leg.Steps != null)
                .SelectMany(leg => leg.Steps)
                .Where(step => step.Polyline != null && !string.IsNullOrEmpty(step.Polyline.Points))
                .Select(step => step.Polyline.Points)
                .ToList();
        }

        private Route FirstRoute()
        {
            return Routes == null ? null : Routes.FirstOrDefault();
        }

        private IEnumerable<Leg> Legs()
        {
            var route = FirstRoute();
            if (route == null || route.Legs == null)
            {
                return Enumerable.Empty<Leg>();
            }
            return route.Legs.Where(leg => leg != null);
        }

        public class Route
        {
            [JsonProperty("overview_polyline")]
            public EncodedPolyline OverviewPolyline { get; set; }

            [JsonProperty("legs")]
            public List<Leg> Legs { get; set; }
        }

        public class Leg
        {
            [JsonProperty("duration")]
            public TextValue Duration { get; set; }

            [JsonProperty("duration_in_traffic")]
            public TextValue DurationInTraffic { get; set; }

            [JsonProperty("steps")]
            public List<Step> Steps { get; set; }
        }

        public class Step
        {
            [JsonProperty("polyline")]
            public EncodedPolyline Polyline { get; set; }
        }

        public class EncodedPolyline
        {
            [JsonProperty("points")]
            public string Points { get; set; }
        }

        public class TextValue
        {
            [JsonProperty("value")]
            public long Value { get; set; }
        }
    }
}

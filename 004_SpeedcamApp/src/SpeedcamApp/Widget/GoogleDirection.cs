using System;
using System.Globalization;
using System.Net.Http;
using System.Threading.Tasks;
using Contracts;
using Newtonsoft.Json;

namespace SpeedcamApp.Widget
{
    /// <summary>
    /// Asks the Google Directions web API for a driving route between two positions, leaving now,
    /// so that the answer carries the traffic time as well.
    /// </summary>
    public class GoogleDirection
    {
        public static string apiBaseAddress = "https://maps.googleapis.com/maps/api/";

        private readonly IDeviceInfoService deviceInfoService;

        public GoogleDirection(IDeviceInfoService deviceInfoService)
        {
            this.deviceInfoService = deviceInfoService;
        }

        /// <summary>
        /// The first route found, or null when the service finds none, answers with an error
        /// status, or cannot be reached.
        /// </summary>
        public async Task<GoogleDirectionResponse> GetGmeDirection(double startLat, double startLon, double endLat, double endLon)
        {
            try
            {
                using (var client = new HttpClient { BaseAddress = new Uri(apiBaseAddress), Timeout = TimeSpan.FromSeconds(20) })
                {
                    if (deviceInfoService != null)
                    {
                        client.DefaultRequestHeaders.UserAgent.ParseAdd(deviceInfoService.DeviceUserAgent);
                    }
                    var content = await client.GetStringAsync(string.Format(CultureInfo.InvariantCulture,
                        "directions/json?origin={0},{1}&destination={2},{3}&mode=driving&departure_time=now",
                        startLat, startLon, endLat, endLon));
                    var response = JsonConvert.DeserializeObject<GoogleDirectionResponse>(content);
                    if (response == null || response.Status != "OK" || response.Routes == null || response.Routes.Count == 0)
                    {
                        return null;
                    }
                    return response;
                }
            }
            catch (HttpRequestException)
            {
                return null;
            }
            catch (TaskCanceledException)
            {
                return null;
            }
        }
    }
}

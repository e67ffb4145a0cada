/*
 * Wraps one HttpClient for calls to a remote speedcam service. Each call serializes its request
 * object to JSON and appends a fixed suffix that differs per endpoint. It takes the SHA-1 hash of
 * that string and posts the JSON and the hash as form fields to a path ending in the device id. A
 * non-success status makes EnsureSuccessStatusCode throw; otherwise the body is deserialized from
 * JSON. The constructor builds the client once, and every call shares it until Dispose.
 */
using Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Utils;

namespace CommonServices
{
	public class SpeedcamsApiHttpClient : IDisposable
	{
		public static string apiBaseAddress = "https://api.obsano.com/";
		HttpClient client;
		/// <summary>
		/// Only the search call uses these settings, so dates in SpeedcamsResponse are read as UTC;
		/// the other responses use Json.NET defaults.
		/// </summary>
		JsonSerializerSettings jsonSettings = new JsonSerializerSettings{DateTimeZoneHandling = DateTimeZoneHandling.Utc};

		public SpeedcamsApiHttpClient(string userAgent, bool supressSsl = false)
		{
			var handler = new HttpClientHandler();
			if (handler.SupportsAutomaticDecompression)
			{
				handler.AutomaticDecompression = System.Net.DecompressionMethods.GZip | System.Net.DecompressionMethods.Deflate;
			}
			client = new HttpClient (handler);
			// When supressSsl is true, every "https" in the base address is replaced by "http"
			// before the Uri is built.
			client.BaseAddress = new Uri (supressSsl ? apiBaseAddress.Replace ("https", "http") : apiBaseAddress);
			client.DefaultRequestHeaders.UserAgent.ParseAdd (userAgent);
			// Any request that takes longer than 20 seconds is cancelled, and the awaiting call
			// throws.
			client.Timeout = TimeSpan.FromSeconds (20);
		}

		/// <summary>
		/// The rate call sends only this data: the speedcam id and the action, not the whole
		/// SpeedcamAppRate.
		/// </summary>
		public class RateData
		{
			public int SpeedcamId;
			public int Action;
		}

        public async Task<bool> RateSpeedcamAsync(string deviceId, SpeedcamAppRate rate)
        {
            var rd = new RateData();
            rd.SpeedcamId = rate.Speedcam.SpeedcamId;
            rd.Action = rate.Action;

            var json = JsonConvert.SerializeObject(rd);
            // The hash is computed over the exact json string that is posted, so both form fields
            // must come from the same json value.
            var hash = SecurityHelper.GetSHA1Hash(json + "r93n108b3jgb85");

            var stb = client.PostAsync("speedcam/rate/" + deviceId,
                                       new FormUrlEncodedContent(new KeyValuePair<string, string>[] {
                                          new KeyValuePair<string, string>("rates", json),
                                          new KeyValuePair<string, string>("hash", hash)}));

            var resp = await stb;
            resp.EnsureSuccessStatusCode();

            var content = await resp.Content.ReadAsStringAsync();

            var r = JsonConvert.DeserializeObject<ServiceProxyResponse>(content);

            // Returns true only when the service answers with result 0; any other code gives
            // false.
            return r.result == 0;
        }

        public async Task<ResultCode> ReportSpeedcamAsync(SpeedcamAppReport report)
        {
            var json = JsonConvert.SerializeObject(report);
            var hash = SecurityHelper.GetSHA1Hash(json + "bgd5Frh36n53sgf");

            var stb = client.PostAsync("speedcam/report/" + report.DeviceId,
                                       new FormUrlEncodedContent(new KeyValuePair<string, string>[] {
                                          new KeyValuePair<string, string>("report", json),
                                          new KeyValuePair<string, string>("hash", hash)}));

            var resp = await stb;
            resp.EnsureSuccessStatusCode();

            var content = await resp.Content.ReadAsStringAsync();

            var r = JsonConvert.DeserializeObject<ServiceProxyResponse>(content);

            // Hands the service's result code back unchanged.
            return r.result;
        }

        public async Task<SpeedcamsResponse> GetOnlineSpeedcamsAsync(SpeedcamsQuery speedcamQuery)
		{
			var json = JsonConvert.SerializeObject (speedcamQuery);
			var hash = SecurityHelper.GetSHA1Hash (json + "qwgn03nb3jgb85");

			// The search and speed-limit calls name their payload field "json", while rate and
			// report use "rates" and "report".
			var stb = client.PostAsync ("speedcam/search/" + speedcamQuery.DeviceId,
										   new FormUrlEncodedContent (new KeyValuePair<string, string>[] {
												new KeyValuePair<string, string>("json", json),
												new KeyValuePair<string, string>("hash", hash)}));

			var resp = await stb;
			resp.EnsureSuccessStatusCode ();

			var content = await resp.Content.ReadAsStringAsync ();

			var r = JsonConvert.DeserializeObject<SpeedcamsResponse> (content, jsonSettings);

            return r;
		}

		public async Task<SpeedlimitResponse> GetSpeedlimits(SpeedlimitQuery speedlimitQuery)
		{
			var json = JsonConvert.SerializeObject (speedlimitQuery);
			var hash = SecurityHelper.GetSHA1Hash (json + "tgw348nf3646193");

			var stb = client.PostAsync ("speedcam/speedlimit/" + speedlimitQuery.DeviceId,
										   new FormUrlEncodedContent (new KeyValuePair<string, string>[] {
												new KeyValuePair<string, string>("json", json),
												new KeyValuePair<string, string>("hash", hash)}));

			var resp = await stb;
			resp.EnsureSuccessStatusCode ();

			var content = await resp.Content.ReadAsStringAsync ();

			var r = JsonConvert.DeserializeObject<SpeedlimitResponse> (content);

			return r;
		}

		/// <summary>
		/// Releases the shared HttpClient; later calls on this instance use a disposed client.
		/// </summary>
		public void Dispose()
		{
			if (client != null)
				client.Dispose ();
		}
	}
}

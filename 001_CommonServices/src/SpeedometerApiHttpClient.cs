using Contracts;
using Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Utils;

namespace CommonServices
{
	/// <summary>
	/// The app's own API: premium state, promos, push registration and cloud videos. Every call
	/// posts its JSON as a form with the hash of the JSON and the method name (see Session).
	/// </summary>
	public class SpeedometerApiHttpClient : IDisposable
	{
		public static string apiBaseAddress = SpeedcamsApiHttpClient.apiBaseAddress;

		private const string METHOD_REGISTER_PURCHASE = "premium/purchase";
		private const string METHOD_REGISTER_CLIENT = "premium/client";
		private const string METHOD_HTML_PROMO = "promo/html";
		private const string METHOD_PUSH_REGISTRATION = "push/register";
		private const string METHOD_DELETE_BLACKBOX_VIDEO = "blackbox/delete";
		private const string METHOD_ROUTE_ALERT_PROFILE = "alert/route";

		HttpClient client;
		JsonSerializerSettings jsonSettings = new JsonSerializerSettings { DateTimeZoneHandling = DateTimeZoneHandling.Utc };

		public SpeedometerApiHttpClient(string userAgent, bool useGzip)
		{
			var handler = new HttpClientHandler();
			if (useGzip && handler.SupportsAutomaticDecompression)
			{
				handler.AutomaticDecompression = System.Net.DecompressionMethods.GZip | System.Net.DecompressionMethods.Deflate;
			}
			client = new HttpClient(handler);
			client.BaseAddress = new Uri(apiBaseAddress);
			client.DefaultRequestHeaders.UserAgent.ParseAdd(userAgent);
			client.Timeout = TimeSpan.FromSeconds(20);
		}

		/// <summary>
		/// The premium state after the purchase, or null when the server refuses it.
		/// </summary>
		public async Task<PremiumStateResult> RegisterInAppPurchase(RegisterPurchase purchase)
		{
			var r = await PostAsync<PremiumStateProxyResult>(METHOD_REGISTER_PURCHASE, purchase.DeviceId, purchase);
			return r.result == (int)ResultCode.Ok ? r.data : null;
		}

		/// <summary>
		/// The premium state of the user, or null when the server refuses the request.
		/// </summary>
		public async Task<PremiumStateResult> RegisterInAppClient(RegisterClient registerClient)
		{
			var r = await PostAsync<PremiumStateProxyResult>(METHOD_REGISTER_CLIENT, registerClient.DeviceId, registerClient);
			return r.result == (int)ResultCode.Ok ? r.data : null;
		}

		public Task<PromoResponse> GetHtmlPromo(PromoQuery query)
		{
			return PostAsync<PromoResponse>(METHOD_HTML_PROMO, query.DeviceId, query);
		}

		/// <summary>
		/// True when the server has stored the push registration id of the device.
		/// </summary>
		public async Task<bool> SendPushRegistration(string deviceId, string registrationId)
		{
			var r = await PostAsync<ServiceProxyResponse>(METHOD_PUSH_REGISTRATION, deviceId, new { DeviceId = deviceId, RegistrationId = registrationId });
			return r.result == ResultCode.Ok;
		}

		/// <summary>
		/// True when the server has stored the daily route alert.
		/// </summary>
		public async Task<bool> UpdateRouteAlertProfile(UpdateRouteAlertProfileQuery query)
		{
			var r = await PostAsync<ServiceProxyResponse>(METHOD_ROUTE_ALERT_PROFILE, query.DeviceId, query);
			return r.result == ResultCode.Ok;
		}

		public async Task<ResultCode> DeleteVideoAsync(BlackboxDeleteQuery query)
		{
			var r = await PostAsync<ServiceProxyResponse>(METHOD_DELETE_BLACKBOX_VIDEO, query.DeviceId, query);
			return r.result;
		}

		private async Task<T> PostAsync<T>(string method, string deviceId, object query)
		{
			var json = JsonConvert.SerializeObject(query);
			var hash = SecurityHelper.GetSHA1Hash(json + method);

			var resp = await client.PostAsync(method + "/" + deviceId,
										   new FormUrlEncodedContent(new KeyValuePair<string, string>[] {
												new KeyValuePair<string, string>(Session.STRING_DATA, json),
												new KeyValuePair<string, string>(Session.STRING_HASH, hash)}));
			resp.EnsureSuccessStatusCode();

			var content = await resp.Content.ReadAsStringAsync();

			return JsonConvert.DeserializeObject<T>(content, jsonSettings);
		}

		public void Dispose()
		{
			if (client != null)
				client.Dispose();
		}
	}
}

/*
 * Sends analytics data as JSON over HTTP to a fixed base address. SendEvent posts a named event
 * with string properties to the "track" path, and RegisterCustomer posts contact and device
 * details to the "customers" path. Both requests identify the customer by the device ID from the
 * injected device-info service and carry the same project ID. One HttpClient is created in the
 * constructor, shared by every call and released by Dispose.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Contracts;
using Model;
using Newtonsoft.Json;
using Utils;

namespace CommonServices
{
	public class InfinarioApiHttpClient : IDisposable
	{
	    /// <summary>
	    /// Payload for the customers call. Json.NET writes field names exactly as declared, so
	    /// project_id and registered appear in the JSON unchanged.
	    /// </summary>
	    public class RegisterCustomerData
	    {
	        public class IdsData
	        {
	            public string registered;
	        }

	        public class PropertiesData
	        {
	            public string email;
	            public string AppVersion;

	            public string OsFamily;

	            public OSType OSType;
	            public string OsVersion;
	        }

	        public IdsData ids;

	        public string project_id;
	        public PropertiesData properties;
	    }


	    private static string _url = @"https://api.infinario.com/";
        private static string PROJECT_ID = @"YOUR_INFINARIO_PROJECT_ID";


	    private HttpClient _httpClient;
	    private IDeviceInfoService _deviceInfo;

		public InfinarioApiHttpClient(IDeviceInfoService deviceinfo)
		{
		    this._deviceInfo= deviceinfo;
		    // The handler goes into HttpClient's constructor, which by default disposes it
		    // together with the client, so Dispose only needs to release _httpClient.
		    HttpClientHandler _httpClientHandler = new HttpClientHandler();
			_httpClient = new HttpClient(_httpClientHandler);
		    _httpClient.BaseAddress = new Uri(_url);

		}

        public async Task<bool> SendEvent(string eventname, IDictionary<string,string> parameters)
		{
		       var eventRequest = new InfinarioEventRequest();
		        eventRequest.customer_ids = new InfinarioCustomerIds() {registered=_deviceInfo.DeviceID.ToString()};
		        eventRequest.project_id = PROJECT_ID;
		        eventRequest.type = eventname;
		        eventRequest.properties = parameters;
		        eventRequest.timestamp = UnixTime.Now.ToString();
                var data = eventRequest;

		    // Ignoring nulls means that a null parameters dictionary, as passed by the session
		    // events, leaves the properties key out of the JSON instead of sending null.
		    var settings = new JsonSerializerSettings {NullValueHandling = NullValueHandling.Ignore};
		        string postData = JsonConvert.SerializeObject(data, settings);

                var content = new StringContent(postData, Encoding.UTF8, "application/json");

                var response = await _httpClient.PostAsync("track", content);
		         // EnsureSuccessStatusCode throws on any non-2xx status, so the method returns
		         // false only for a 2xx other than 200, for example 204.
		         response.EnsureSuccessStatusCode();
		    return response.StatusCode == System.Net.HttpStatusCode.OK;
		}

        public async Task<bool> RegisterCustomer(string email)
        {
            var data = new RegisterCustomerData();
            data.ids = new RegisterCustomerData.IdsData();
            data.ids.registered = _deviceInfo.DeviceID.ToString();
            data.project_id = PROJECT_ID;
            data.properties = new RegisterCustomerData.PropertiesData();
            data.properties.email = email;
            data.properties.AppVersion = _deviceInfo.AppVersion;
            data.properties.OsFamily = _deviceInfo.OsFamily;
            data.properties.OSType = _deviceInfo.OSType;
            data.properties.OsVersion = _deviceInfo.OsVersion;

            // No null-ignoring settings are used here, so a null email or OS field is written as
            // an explicit JSON null.
            string postData = JsonConvert.SerializeObject(data);

            var content = new StringContent(postData, Encoding.UTF8, "application/json");
            var response = await _httpClient.PostAsync("customers", content);
            response.EnsureSuccessStatusCode();
            return response.StatusCode == System.Net.HttpStatusCode.OK;
        }

        public void Dispose()
	    {
	        _httpClient?.Dispose();
	    }
	}
}

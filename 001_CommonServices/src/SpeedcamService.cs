/*
 * Fetches speed cameras and danger zones from the online API for a query and returns them with
 * absolute expiry times. It checks connectivity first and stamps the device id onto the query. A
 * non-Ok result, a timeout or any other exception is treated as no data, and null is returned
 * after logging. On success it replaces missing lists with empty ones, records the radius the
 * server reported and stamps the query's download time, so the caller's query object is changed as
 * a side effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Contracts;
using Model;

namespace CommonServices
{
    internal class SpeedcamService
    {
        private readonly INetworkService networkService;
        private readonly ILoggingService loggingService;
        private int radius;
        private string deviceId;
        private string apiKey;
        private SpeedcamsApiHttpClient apiClient;

        public SpeedcamService(INetworkService networkService, ILoggingService loggingService, string deviceId, string apiKey)
        {
            this.networkService = networkService;
            this.loggingService = loggingService;
            // Int32.MinValue stands for "no radius received yet"; each successful response
            // overwrites it.
            this.radius = Int32.MinValue;
            this.deviceId = deviceId;
            this.apiKey = apiKey;
            apiClient = new SpeedcamsApiHttpClient(apiKey, false);
        }

        /// <summary>
        /// Gets SpeedCams and DangerZones from the Server
        /// </summary>
        /// <param name="query">SpeedcamsQuery</param>
        /// <returns>Task that completes with the data from the server or null if neither Network nor Client provided a result</returns>
        public async Task<SpeedcamsAndZones> GetSpeedcamsAndZonesAsync(SpeedcamsQuery query)
        {
            #region if (!this.networkService.HasInternetAccess()) return null;
            // Without connectivity no request is made, and the caller gets null, just as it would
            // on a failure.
            if (!this.networkService.HasInternetAccess())
            {
                return null;
            }
            #endregion

            #region try
            try
            {
                #region Request Data from Server

                // Overwrites any device id already set on the caller's query.
                query.DeviceId = this.deviceId;
                SpeedcamsResponse response = await this.apiClient.GetOnlineSpeedcamsAsync(query);
                #endregion

                #region CheckResponse
                // Any result other than Ok is logged and turned into null rather than partial
                // data.
                if (response.result != ResultCode.Ok)
                {
                    #region Log & Return
                    this.loggingService.Error("Server returned Error " + response.result.ToString(), null);
                    return null;
                    #endregion
                }
                #endregion

                #region Set Expiration
                #region Speedcams
                if (response.data.Speedcams != null)
                {
                    foreach (SpeedcamApp speedcam in response.data.Speedcams)
                    {
                        // Expiration is the current UTC time plus TimeToLive minutes; for example,
                        // a TimeToLive of 30 fetched at 12:00 UTC expires at 12:30 UTC.
                        speedcam.Expiration = DateTime.UtcNow.AddMinutes(speedcam.TimeToLive);
                    }
                }
                else
                {
                    // Replacing a missing list with an empty one means a successful result never
                    // carries null collections.
                    response.data.Speedcams = new List<SpeedcamApp>();
                }
                
                #endregion

                #region Zones
                if (response.data.Zones != null)
                {
                    foreach (DangerZone zone in response.data.Zones)
                    {
                        zone.Expiration = DateTime.UtcNow.AddMinutes(zone.TimeToLive);
                    }
                }
                else
                {
                    response.data.Zones = new List<DangerZone>();
                }

                #endregion
                #endregion

                #region Set Properties

                // LastDownloaded below uses local time, unlike the UTC expirations set above.
                radius = response.data.Radius;
                //Save the last update date
                query.LastDownloaded = DateTime.Now;
                #endregion

                #region return
                return new SpeedcamsAndZones() { Speedcams = response.data.Speedcams, Zones = response.data.Zones };
                #endregion
            }
            #endregion

            #region catch
            #region catch (TaskCanceledException)
            catch (TaskCanceledException)
            {
                //Timeout was reached
                //Log the error
                this.loggingService.Warn("Timeout reached while downloading Speedcams");

                #region return null
                // HttpClient reports timeouts as TaskCanceledException. This handler must stay
                // before the general catch so that timeouts are logged as warnings rather than
                // errors.
                return null;
                #endregion
            }
            #endregion
            #region catch (Exception ex)
            catch (Exception ex)
            {
                //Log
                this.loggingService.Error("Error loading speedcams", ex);
                return null;
            }

            #endregion
            #endregion
        }
    }
}

/*
 * Downloads a replacement offline speed-camera database at most once per day, sending the stored
 * ETag so the server can skip unchanged data. On a success status it hands the response stream to
 * the SQLite provider, stores the new ETag in user settings and raises the update event. Every
 * exception is logged and swallowed.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Net.Http;
using Contracts;
using Model;

namespace CommonServices
{
    public class OfflineSpeedcamsUpdater
    {
        public static string offlineCamerasAddress = "https://api.roadwatch.example/offlinecams/cameras.db";
        public event OfflineSpeedcamsDatabaseUpdated OnOfflineSpeedcamsDatabaseUpdated;

        private ILoggingService LoggingService;
        private IUserSettingsManager userSettingsManager;
        private SQLiteOfflineSpeedcamsProvider offlineSpeedcamsProvider;
        private HttpClient httpClient;

        public OfflineSpeedcamsUpdater(ILoggingService loggingService, IUserSettingsManager userSettingsManager, SQLiteOfflineSpeedcamsProvider offlineSpeedcamsProvider)
        {
            this.LoggingService = loggingService;
            this.userSettingsManager = userSettingsManager;
            this.offlineSpeedcamsProvider = offlineSpeedcamsProvider;
            this.httpClient = new HttpClient();
        }

        /// <summary>
        /// Static, so the once-a-day limit is shared by every instance in the process and resets
        /// only on restart.
        /// </summary>
        private static DateTime lastUpdateCheck = DateTime.MinValue;

        /// <summary>
        /// Checks the current offline cameras version with the one from the server
        /// and updates if necessary.
        /// </summary>
        /// <returns>Task that completes when the update is done.</returns>
        public async Task UpdateIfNeeded()
        {
            #region Check if we should update
            if (lastUpdateCheck.AddDays(1) < DateTime.UtcNow)
            {
                // The time is stamped before the request is made, so a failed or unchanged
                // download still waits a full day before the next attempt.
                lastUpdateCheck = DateTime.UtcNow;
            }
            else
            {
                #region return
                return;
                #endregion
            }
            #endregion

            try
            {
                #region Check for updated offline cameras
                // The ETag is stored without quotes and re-quoted here. A 304 Not Modified reply
                // is not a success status, so an unchanged database is left alone.
                this.httpClient.DefaultRequestHeaders.Add("If-None-Match", "\"" + this.userSettingsManager.OfflineSpeedcamsVersionETag + "\"");
                HttpResponseMessage httpResponse = await this.httpClient.GetAsync(offlineCamerasAddress);
                #region Update Database and ETag
                if (httpResponse.IsSuccessStatusCode)
                {
                    await this.offlineSpeedcamsProvider.UpdateDatabase(await httpResponse.Content.ReadAsStreamAsync());
                    // The quotes are trimmed so the value matches the re-quoting done when the
                    // request header is built.
                    this.userSettingsManager.OfflineSpeedcamsVersionETag = httpResponse.Headers.GetValues("ETag").First().Trim('"');

                    #region Fire Event
                    if (this.OnOfflineSpeedcamsDatabaseUpdated != null)
                    {
                        this.OnOfflineSpeedcamsDatabaseUpdated();
                    }
                    #endregion
                }
                #endregion
                #endregion
            }
            #region catch (Exception ex)
            catch (Exception ex)
            {
                // Because every exception is caught, the returned task does not fault; callers see
                // either a completed update or a log entry.
                this.LoggingService.Error("Error loading OfflineSpeedcams", ex);
            }
            #endregion
        }
    }
}

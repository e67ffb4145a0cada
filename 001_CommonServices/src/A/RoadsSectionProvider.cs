/*
 * Supplies road sections for a geographic square. It asks the section source for the square's
 * tiles, online when the network allows and from the cache otherwise, then parses each tile into a
 * section. Parsed sections are kept in a dictionary keyed by tile id and reused on the next call,
 * which then replaces that dictionary whole. Parsing retries after a short wait and deletes the
 * stored tile each time the result is invalid.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Contracts;
using Model;

namespace A
{
    internal class RoadsSectionProvider
    {
        private readonly INetworkService networkService;

        private readonly ILoggingService loggingService;

        private readonly CommonServices.SpeedlimitSquareService sectionSource;

        /// <summary>
        /// Set when the offline error is logged, so the error is logged once per offline stretch;
        /// it is cleared when the network is back and a loaded area exists.
        /// </summary>
        private bool offlineReported;

        private IDictionary<Guid, RoadsSection> sections = new Dictionary<Guid, RoadsSection>();

        public RoadsSectionProvider(IFileStorage fileStorage, IDeviceInfoService deviceInfoService, ILoggingService loggingService, INetworkService networkService, IConfigurationService configurationService, IUserSettingsManager userSettingsManager)
        {
            this.networkService = networkService;
            this.loggingService = loggingService;
            this.sectionSource = new CommonServices.SpeedlimitSquareService(fileStorage, deviceInfoService, loggingService, configurationService, networkService, userSettingsManager);
        }

        /// <summary>
        /// Returns null when no tiles are found or on any exception; otherwise Item1 tells whether
        /// the cached tiles were used.
        /// </summary>
        public async Task<Tuple<bool, IList<RoadsSection>>> GetRoadsSections(GeoSquare square)
        {
            try
            {
                IList<SpeedlimitSquare> squares = null;
                bool isOffline = false;
                if (networkService.HasInternetAccess())
                {
                    squares = await sectionSource.GetSquaresAsync(square);
                }
                // Even after an online fetch, a missing loaded area sends the call to the cached
                // tiles and marks the result offline.
                if (networkService.HasInternetAccess() && GetCurrentSquare() != null)
                {
                    offlineReported = false;
                }
                else
                {
                    if (!offlineReported)
                    {
                        offlineReported = true;
                        loggingService.Error(A.TH.F(7111), null);
                    }
                    squares = await sectionSource.GetCachedSquaresAsync(square);
                    isOffline = true;
                }
                if (squares == null || squares.Count == 0)
                {
                    return null;
                }
                Dictionary<Guid, RoadsSection> dictionary = new Dictionary<Guid, RoadsSection>();
                using (IEnumerator<SpeedlimitSquare> enumerator = squares.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        SpeedlimitSquare current = enumerator.Current;
                        // Sections from the previous call are reused by tile id, so only new ids
                        // are parsed. A repeated id in the list makes Add throw, which ends in the
                        // catch and a null result.
                        if (!sections.TryGetValue(current.Id, out Model.RoadsSection value))
                        {
                            value = await LoadSection(current);
                        }
                        if (value != null)
                        {
                            dictionary.Add(current.Id, value);
                        }
                    }
                }
                // Ids absent from this request drop out of the cache here.
                sections = dictionary;
                return new Tuple<bool, IList<RoadsSection>>(isOffline, dictionary.Values.ToList());
            }
            catch (Exception e)
            {
                loggingService.Error(TH.F(7202), e);
            }
            return null;
        }

        private async Task<RoadsSection> LoadSection(SpeedlimitSquare square)
        {
            // At most 10 attempts. Each invalid parse costs a one-second wait, so a tile that
            // never parses delays the call by about 10 seconds, and the last invalid section is
            // still returned.
            int counter = 10;
            RoadsSection section = null;
            do
            {
                Stream stream = await sectionSource.OpenSquareAsync(square);
                Guid id = square.Id;
                section = new OnlineRoadsSection(id.ToString(A.TH.F(1670)), square.CountryCode, square.LatitudeFrom, square.LatitudeTo, square.LongitudeFrom, square.LongitudeTo);
                new CommonServices.NationalMapParser(stream, square.CountryCode).ParseRoadsSectionData(section);
                if (!section.IsValid)
                {
                    sectionSource.DeleteSquare(square);
                    counter--;
                    await Task.Delay(1000);
                }
            } while (!section.IsValid && counter > 0);
            return section;
        }

        public GeoSquare GetCurrentSquare()
        {
            return sectionSource?.GetLoadedArea();
        }

        public void Reset()
        {
            sectionSource?.StopBackgroundDownload();
        }
    }
}

/*
 * Reads offline speed cameras and danger zones from a SQLite database and maps the rows into app
 * model objects. Initialize opens the connection lazily through the helper, first writing the
 * database embedded in this assembly when the helper reports none is in place. One single-slot
 * semaphore guards the shared connection, and Initialize, UpdateDatabase and both queries all take
 * it, so a query cannot run while UpdateDatabase replaces the connection. Each query calls
 * Initialize, then takes the semaphore again for the query itself, and returns an empty list if
 * initialization fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Contracts;
using Model;
using SQLite;
using System.Threading.Tasks;
using System.Linq;
using System.Threading;
using System.Diagnostics;

namespace CommonServices
{

    public class SQLiteOfflineSpeedcamsProvider
    {

        #region Constructors

        /// <summary>
        /// Only stores the dependencies; no database work happens until Initialize is first called.
        /// </summary>
        public SQLiteOfflineSpeedcamsProvider(ILoggingService loggingService, INativeSQLiteHelper databaseHelper) 
        {
            _loggingService = loggingService;
            _DatabaseHelper = databaseHelper;
        }

        #endregion Constructors

        #region Public Methods

        public async Task<bool> Initialize()
        {
            // With a count of one, a second concurrent caller waits here, then finds the
            // connection already set and returns true without opening another.
            await _initializeSemaphore.WaitAsync().ConfigureAwait(false);
            try
            {
                if (_sqliteConnection != null) {
                    return true;
                }

                Stopwatch timer = new Stopwatch();
                timer.Start();
                // The embedded resource is copied on a thread-pool thread so the stream copy does
                // not block the caller.
                if (!_DatabaseHelper.IsDatabaseInPlace()) {
                    await Task.Run(new Action(SaveDatabase));
                }

                _sqliteConnection = _DatabaseHelper.GetConnection();

                timer.Stop();
                _loggingService.Debug("SQLiteOfflineSpeedcamsProvider get connection: " + timer.ElapsedMilliseconds);

                return _sqliteConnection != null;
            }
            catch (Exception ex) { 
                // Failures are logged and reported as false, which makes the query methods return
                // their empty lists.
                _loggingService.Error("Initialize  error:", ex);
                return false;
            } 
            finally {
                _initializeSemaphore.Release();
            }
        }

        /// <summary>
        /// Closes the current connection before the helper overwrites the file, then reopens it;
        /// exceptions are not caught here, and if saving throws the connection stays null, so the
        /// next Initialize tries to open it again.
        /// </summary>
        public async Task UpdateDatabase(Stream dbFileStream) {
            await _initializeSemaphore.WaitAsync().ConfigureAwait(false);
            try
            {
                if (_sqliteConnection != null) {
                    _sqliteConnection.Close();
                    _sqliteConnection = null;
                }

                _DatabaseHelper.SaveDatabase(dbFileStream);

                _sqliteConnection = _DatabaseHelper.GetConnection();
            }
            finally
            {
                _initializeSemaphore.Release();
            }
        }

        public async Task<List<SpeedcamApp>> GetSpeedcams(int LatitudeFrom, int LatitudeTo, int LongitudeFrom, int LongitudeTo)
        {
            List<SpeedcamApp> result = new List<SpeedcamApp>();

            if (await this.Initialize())
            {
                Stopwatch timer = new Stopwatch();
                timer.Start();
                // Initialize released the semaphore before returning, so it must be taken again
                // here around the query.
                await _initializeSemaphore.WaitAsync().ConfigureAwait(false);

                try
                {
                    List<SPEEDCAM> speedcamsDB = await Task.Run(() => {
                        // Placeholders bind by position, so the longitude bounds come first;
                        // BETWEEN includes both ends, so LatitudeFrom 100 and LatitudeTo 200 match
                        // Latitude 100 through 200.
                        return _sqliteConnection.Query<SPEEDCAM>(@"SELECT * from SPEEDCAM where Longitude BETWEEN ? AND ? AND Latitude BETWEEN ? AND ?", LongitudeFrom, LongitudeTo, LatitudeFrom, LatitudeTo);
                    });
                        
                    result.AddRange(speedcamsDB.Select(Convert));

                    timer.Stop();
                    _loggingService.Debug("SQLiteOfflineSpeedcamsProvider get speedcams execute: " + timer.ElapsedMilliseconds);
                }
                catch (Exception ex)
                {
                    _loggingService.Error("SQLiteOfflineSpeedcamsProvider Get Speedcams error:", ex);
                }
                finally
                {
                    _initializeSemaphore.Release();
                }
            }

            return result;
        }

        public async Task<List<DangerZone>> GetZones(int LatitudeFrom, int LatitudeTo, int LongitudeFrom, int LongitudeTo)
        {
            List<DangerZone> result = new List<DangerZone>();

            if (await this.Initialize())
            {
                await _initializeSemaphore.WaitAsync().ConfigureAwait(false);

                try
                {
                    List<DANGER_ZONE> zonesDB = await Task.Run(() =>
                    {
                        // Only the zone's max corner is tested, so a zone is returned when
                        // LongitudeMax and LatitudeMax fall inside the ranges, whatever its min
                        // values are.
                        return _sqliteConnection.Query<DANGER_ZONE>(@"SELECT * from DANGER_ZONE where LongitudeMax BETWEEN ? AND ? AND LatitudeMax BETWEEN ? AND ?", LongitudeFrom, LongitudeTo, LatitudeFrom, LatitudeTo);
                    });

                    result.AddRange(zonesDB.Select(Convert));
                }
                catch (Exception ex)
                {
                    _loggingService.Error("SQLiteOfflineSpeedcamsProvider Get Speedcams error:", ex);
                }
                finally
                {
                    _initializeSemaphore.Release();
                }
            }

            return result;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Takes the first manifest resource whose name ends with the database name; if none
        /// matches, a null stream is passed to the helper.
        /// </summary>
        private void SaveDatabase()
        {
            var assembly = typeof(SQLiteOfflineSpeedcamsProvider).GetTypeInfo().Assembly;
            Stream dbFileStream = null;
            string[] allResources = assembly.GetManifestResourceNames();
            foreach (string resourceName in allResources)
            {
                if (resourceName.EndsWith(SQLiteHelper.DatabaseName))
                {
                    dbFileStream = assembly.GetManifestResourceStream(resourceName);
                    break;
                }
            }

            _DatabaseHelper.SaveDatabase(dbFileStream);
        }

        #endregion Private Methods

        #region Private fields

        private readonly ILoggingService _loggingService;
        private readonly INativeSQLiteHelper _DatabaseHelper;
        private readonly SemaphoreSlim _initializeSemaphore = new SemaphoreSlim(1);
        /// <summary>
        /// Null means no open connection; Initialize and UpdateDatabase set it, and only while
        /// holding the semaphore.
        /// </summary>
        private SQLiteConnection _sqliteConnection;

        #endregion Private fields

        /// <summary>
        /// Every camera read here is flagged offline and given BackendVerified trust; the byte Type
        /// is cast to the enum unchecked, so an undefined value stays as its number.
        /// </summary>
        private static SpeedcamApp Convert(SQLiteOfflineSpeedcamsProvider.SPEEDCAM x)
        {
            return new SpeedcamApp()
            {
                SpeedcamId = x.Id,
                Angle = x.Angle,
                BothWays = x.BothWays,
                IsOffline = true,
                Latitude = x.Latitude,
                Longitude = x.Longitude,
                SpeedLimit = x.SpeedLimit,
                Trust = (byte)SpeedcamTrustEnum.BackendVerified,
                Type = (SpeedcamTypeEnum)x.Type,
                Osm = x.Osm
            };
        }

        /// <summary>
        /// Zones are flagged offline in the same way, and Type is cast unchecked to DangerZoneType.
        /// </summary>
        private static DangerZone Convert(SQLiteOfflineSpeedcamsProvider.DANGER_ZONE x)
        {
            return new DangerZone()
            {
                Id = x.Id,
                IsOffline = true,
                LatitudeMax = x.LatitudeMax,
                LatitudeMin = x.LatitudeMin,
                LongitudeMax = x.LongitudeMax,
                LongitudeMin = x.LongitudeMin,
                SpeedLimit = x.SpeedLimit,
                Type = (DangerZoneType)x.Type
            };
        }

        /// <summary>
        /// Row shape for the SPEEDCAM table; the sqlite-net query fills these properties from
        /// columns of the same name, and Angle is nullable so a NULL column can be read.
        /// </summary>
        private class SPEEDCAM
        {
            public int Id { get; set; }
            public int Latitude { get; set; }
            public int Longitude { get; set; }
            public byte Type { get; set; }
            public short? Angle { get; set; }
            public bool BothWays { get; set; }
            public int SpeedLimit { get; set; }
            public bool Osm { get; set; }
        }

        /// <summary>
        /// Row shape for the DANGER_ZONE table, filled the same way; both corners are read, though
        /// the query filters on the max corner only.
        /// </summary>
        private class DANGER_ZONE {
            public int Id { get; set; }
            public byte Type { get; set; }
            public short SpeedLimit { get; set; }
            public int LatitudeMin { get; set; }
            public int LongitudeMin { get; set; }
            public int LatitudeMax { get; set; }
            public int LongitudeMax { get; set; }
        }
    }
}

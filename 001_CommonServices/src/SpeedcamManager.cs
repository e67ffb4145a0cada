/*
 * Serves speed cameras and danger zones for a map square by merging three sources: an online
 * service with an in-memory cache, an offline SQLite database and the user's personal cameras.
 * GetSpeedcamsMerged starts the online and offline lookups together and waits for both. It then
 * drops near-duplicate cameras and turns some cameras into zones. Online results go into
 * _speedcamsCache, whose items are reused for 180 seconds and updated by later downloads that
 * overlap them. Separately, a Wi-Fi connection starts a background update of the offline database,
 * and the updater's completion event is passed on to subscribers.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Contracts;
using Model;
using Utils;
using System.Linq;

namespace CommonServices
{
	public class SpeedcamManager
	{
		/// <summary>
		/// Raised whenever the inner OfflineSpeedcamsUpdater reports that the offline database was
		/// updated; subscribers get no arguments.
		/// </summary>
		public event OfflineSpeedcamsDatabaseUpdated OnOfflineSpeedcamsDatabaseUpdated;

		/// <summary>
		/// Forwards the updater's event; the null check lets the update finish quietly when nobody
		/// has subscribed.
		/// </summary>
		private void OnOfflineSpeedcamsUpdated()
		{
			if (this.OnOfflineSpeedcamsDatabaseUpdated != null)
			{
				this.OnOfflineSpeedcamsDatabaseUpdated();
			}
		}

		private readonly SpeedcamService _httpProvider;

		private readonly SQLiteOfflineSpeedcamsProvider _sqliteProvider;

		private readonly PersonalSpeedcamProvider _personalProvider;

		private readonly INetworkService _networkService;

		private readonly ILoggingService _loggingService;

		private readonly IUserSettingsManager _userSettingsManager;

		private readonly OfflineCountryResolver _countryResolver;

		private OfflineSpeedcamsUpdater _offlineSpeedcamsUpdater;

		/// <summary>
		/// Holds downloaded squares with their cameras and zones; read and written by
		/// GetOnlineSpeedcamsAndZones and AddSpeedcamsToCache.
		/// </summary>
		private List<SpeedcamsCacheItem> _speedcamsCache;

		public SpeedcamManager(ILoggingService loggingService, INetworkService networkService, IDeviceInfoService deviceInfoService, IUserSettingsManager userSettingsManager, INativeSQLiteHelper speedcamDatabaseHelper)
		{
			this._loggingService = loggingService;
			this._networkService = networkService;
			this._userSettingsManager = userSettingsManager;
			// The online provider is given the device id and user agent once, here, so every later
			// request uses them.
			this._httpProvider = new SpeedcamService(networkService, loggingService, deviceInfoService.DeviceID, deviceInfoService.DeviceUserAgent);
			this._sqliteProvider = new SQLiteOfflineSpeedcamsProvider(loggingService, speedcamDatabaseHelper);
			this._personalProvider = new PersonalSpeedcamProvider(userSettingsManager);
			this._countryResolver = new OfflineCountryResolver();
			this._offlineSpeedcamsUpdater = new OfflineSpeedcamsUpdater(loggingService, userSettingsManager, this._sqliteProvider);
			// Subscribed before the first update is started, so a fast first update still raises
			// OnOfflineSpeedcamsDatabaseUpdated.
			this._offlineSpeedcamsUpdater.OnOfflineSpeedcamsDatabaseUpdated += this.OnOfflineSpeedcamsUpdated;
			if (networkService.HasWifiAccess())
			{
				// Not awaited: construction does not wait for the database update, and any failure
				// stays inside the returned task.
				Task updateIfNeededTask = this._offlineSpeedcamsUpdater.UpdateIfNeeded();
			}
			// Later Wi-Fi connections start the offline update again through
			// OnNetworkStateChanged.
			networkService.OnNetworkStateChanged += this.OnNetworkStateChanged;
			this._speedcamsCache = new List<SpeedcamsCacheItem>();
		}

		private void Debug(string info)
		{
			// Every message is prefixed with Tag.SpeedcamsManager before it goes to the logging
			// service.
			this._loggingService.Debug(Tag.SpeedcamsManager + info);
		}

		private void OnNetworkStateChanged(bool isNetworkAvailable, bool isRoamingState, NetworkTypeEnum networkType)
		{
			// Only a change to an available Wi-Fi network starts the update; roaming state is
			// ignored.
			if (isNetworkAvailable && networkType == NetworkTypeEnum.Wifi)
			{
				Task updateIfNeededTask = this._offlineSpeedcamsUpdater.UpdateIfNeeded();
			}
		}

		public async Task<List<DangerZone>> GetOfflineZones(GeoSquare requestSquare)
		{
			List<DangerZone> dangerZones = await this._sqliteProvider.GetZones(requestSquare.LatitudeFrom, requestSquare.LatitudeTo, requestSquare.LongitudeFrom, requestSquare.LongitudeTo);
			return dangerZones;
		}

		public async Task<SpeedcamsAndZones> GetSpeedcamsMerged(GeoSquare requestSquare)
		{
			this.Debug(Tag.SpeedcamsManager + "getting speedcams from: " + requestSquare.ToString());
			Task<SpeedcamsAndZones> onlineSpeedcamsTask = this.GetOnlineSpeedcamsAndZones(requestSquare);
			Task<List<SpeedcamApp>> offlineSpeedcamsTask = this.GetOfflineSpeedcams(requestSquare);
			Task<List<DangerZone>> offlineZonesTask = this.GetOfflineZones(requestSquare);
			IEnumerable<SpeedcamApp> personalSpeedcams = this._personalProvider.GetSpeedcams(requestSquare);
			// ContinueWhenAll runs the merge only after all three tasks end, including when they
			// fail or are cancelled, while personal cameras were already read synchronously.
			SpeedcamsAndZones t = await global::System.Threading.Tasks.Task.Factory.ContinueWhenAll(new Task[]
			{
				onlineSpeedcamsTask,
				offlineSpeedcamsTask,
				offlineZonesTask
			}, delegate(global::System.Threading.Tasks.Task[] r)
			{
				SpeedcamsAndZones speedcamsAndZones = null;
				List<SpeedcamApp> list = null;
				List<SpeedcamApp> list2 = new List<SpeedcamApp>();
				List<DangerZone> list3 = null;
				// Only tasks that ran to completion are read, because Result on a faulted or
				// cancelled task would throw; a failed source simply stays null and is skipped
				// below.
				if (onlineSpeedcamsTask.Status == TaskStatus.RanToCompletion)
				{
					speedcamsAndZones = onlineSpeedcamsTask.Result;
				}
				if (offlineSpeedcamsTask.Status == TaskStatus.RanToCompletion)
				{
					list = offlineSpeedcamsTask.Result;
				}
				if (offlineZonesTask.Status == TaskStatus.RanToCompletion)
				{
					list3 = offlineZonesTask.Result;
				}
				if (speedcamsAndZones != null && speedcamsAndZones.Speedcams != null)
				{
					using (List<SpeedcamApp>.Enumerator enumerator = speedcamsAndZones.Speedcams.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							SpeedcamApp onlineSpeedcam = enumerator.Current;
							// A camera is kept only if no already-accepted camera shares its id or
							// lies within 50 (distance units of
							// DistanceBetweenPlacesCyradexCoords) of it; because online is merged
							// first, then offline, then personal, an earlier source always wins
							// over a later one at the same spot.
							if (!list2.Any((SpeedcamApp x) => x.SpeedcamId == onlineSpeedcam.SpeedcamId) && !list2.Any((SpeedcamApp x) => GeoUtils.DistanceBetweenPlacesCyradexCoords(x.Longitude, x.Latitude, onlineSpeedcam.Longitude, onlineSpeedcam.Latitude) < 50.0))
							{
								list2.Add(onlineSpeedcam);
							}
						}
					}
				}
				// Offline cameras are checked against the accepted online ones, so an offline
				// camera within 50 of an online one is dropped.
				if (list != null && list.Any<SpeedcamApp>())
				{
					using (List<SpeedcamApp>.Enumerator enumerator = list.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							SpeedcamApp offlineSpeedcam = enumerator.Current;
							if (!list2.Any((SpeedcamApp x) => x.SpeedcamId == offlineSpeedcam.SpeedcamId) && !list2.Any((SpeedcamApp x) => GeoUtils.DistanceBetweenPlacesCyradexCoords(x.Longitude, x.Latitude, offlineSpeedcam.Longitude, offlineSpeedcam.Latitude) < 50.0))
							{
								list2.Add(offlineSpeedcam);
							}
						}
					}
				}
				// Personal cameras come last and are kept only where neither online nor offline
				// data already has a camera.
				if (personalSpeedcams != null && global::System.Linq.Enumerable.Any<SpeedcamApp>(personalSpeedcams))
				{
					using (IEnumerator<SpeedcamApp> enumerator2 = personalSpeedcams.GetEnumerator())
					{
						while (enumerator2.MoveNext())
						{
							SpeedcamApp personalSpeedcam = enumerator2.Current;
							if (!list2.Any((SpeedcamApp x) => x.SpeedcamId == personalSpeedcam.SpeedcamId) && !list2.Any((SpeedcamApp x) => GeoUtils.DistanceBetweenPlacesCyradexCoords(x.Longitude, x.Latitude, personalSpeedcam.Longitude, personalSpeedcam.Latitude) < 50.0))
							{
								list2.Add(personalSpeedcam);
							}
						}
					}
				}
				// The move happens only when offline zones loaded; if list3 is null, every camera
				// stays a camera and Zones is returned as null.
				if (list3 != null && list2.Any<SpeedcamApp>())
				{
					List<SpeedcamApp> list4 = (from x in list2
					where this.ShouldMoveToZones(x)
					select x).ToList<SpeedcamApp>();
					this.Debug(Tag.ZonesOffline + "moving speedcams to zones" + list4.Count.ToString());
					foreach (SpeedcamApp spolecnyspesycam in list4)
					{
						// Each moved camera becomes a ZoneSpeedCamera zone whose bounds are the
						// square GetSquareByRadius builds around it with radius 500, keeping its
						// id, offline flag and expiry.
						GeoSquare squareByRadius = GeoUtils.GetSquareByRadius(spolecnyspesycam.Latitude, spolecnyspesycam.Longitude, 500);
						list3.Add(new DangerZone
						{
							Id = spolecnyspesycam.SpeedcamId,
							IsOffline = spolecnyspesycam.IsOffline,
							TimeToLive = spolecnyspesycam.TimeToLive,
							Type = DangerZoneType.ZoneSpeedCamera,
							Expiration = spolecnyspesycam.Expiration,
							LatitudeMin = squareByRadius.LatitudeFrom,
							LatitudeMax = squareByRadius.LatitudeTo,
							LongitudeMin = squareByRadius.LongitudeFrom,
							LongitudeMax = squareByRadius.LongitudeTo
						});
						// Removing from list2 is safe here because the loop walks the separate
						// list4 copy.
						list2.Remove(spolecnyspesycam);
					}
				}
				return new SpeedcamsAndZones
				{
					Speedcams = list2,
					Zones = list3
				};
			});
			return t;
		}

		/// <summary>
		/// True for cameras outside the four ARROW_MOBIL types whose position resolves to
		/// CountryCodes.CZE; those are shown as zones instead of points.
		/// </summary>
		private bool ShouldMoveToZones(SpeedcamApp x)
		{
			return x.Type != SpeedcamTypeEnum.ARROW_MOBIL && x.Type != SpeedcamTypeEnum.ARROW_MOBIL_TRAFFIC && x.Type != SpeedcamTypeEnum.ARROW_MOBIL_PEDESTRIAN && x.Type != SpeedcamTypeEnum.ARROW_MOBIL_SECTION && this._countryResolver.GetCountryCode(x.Latitude, x.Longitude) == CountryCodes.CZE;
		}

		public async Task<List<SpeedcamApp>> GetOfflineSpeedcams(GeoSquare requestSquare)
		{
			List<SpeedcamApp> speedcams = await this._sqliteProvider.GetSpeedcams(requestSquare.LatitudeFrom, requestSquare.LatitudeTo, requestSquare.LongitudeFrom, requestSquare.LongitudeTo);
			return speedcams;
		}

		/// <summary>
		/// Uses the newest cache item whose square fully covers the request. A new download starts
		/// only if that item is missing or older than 180 seconds and there is internet; for
		/// example, an item cached 179 seconds ago is reused as is. If the download fails, a stale
		/// item is still returned, and null is returned only when nothing was cached.
		/// </summary>
		public async Task<SpeedcamsAndZones> GetOnlineSpeedcamsAndZones(GeoSquare requestSquare)
		{
			DateTime expirationTime = DateTime.UtcNow.AddSeconds(-180.0);
			SpeedcamsCacheItem cachedItem = this._speedcamsCache.Where((SpeedcamsCacheItem x) => x.Square.IncludesAllOf(requestSquare)).OrderByDescending((SpeedcamsCacheItem x) => x.LastUpdate).FirstOrDefault();
			if ((cachedItem == null || cachedItem.LastUpdate < expirationTime) && this._networkService.HasInternetAccess())
			{
				// Downloads the larger square from GetSuperSquare, so nearby requests that follow
				// can be served from this cache item.
				SpeedcamsCacheItem downloadedItem = await this.DownloadSpeedcamsToCache(requestSquare.GetSuperSquare());
				if (downloadedItem != null)
				{
					// Older items covering the same request are dropped, keeping the new item as
					// the only covering one.
					this._speedcamsCache.RemoveAll((SpeedcamsCacheItem x) => x != downloadedItem && x.Square.IncludesAllOf(requestSquare));
					return new SpeedcamsAndZones
					{
						Speedcams = downloadedItem.Speedcams.Where((SpeedcamApp x) => requestSquare.IsPointInside(new GeoPosition
						{
							Latitude = x.Latitude,
							Longitude = x.Longitude
						})).ToList(),
						Zones = downloadedItem.Zones.Where((DangerZone x) => x.LatitudeMin < requestSquare.LatitudeTo && x.LatitudeMax > requestSquare.LatitudeFrom && x.LongitudeMin < requestSquare.LongitudeTo && x.LongitudeMax > requestSquare.LongitudeFrom).ToList()
					};
				}
			}
			// Reached when the cache was fresh, there was no internet or the download returned
			// null.
			if (cachedItem == null)
			{
				return null;
			}
			// Cameras are cut to those whose point lies in the request; zones are kept when their
			// box overlaps it, with strict comparisons, so a zone that only touches an edge is
			// excluded.
			return new SpeedcamsAndZones
			{
				Speedcams = cachedItem.Speedcams.Where((SpeedcamApp x) => requestSquare.IsPointInside(new GeoPosition
				{
					Latitude = x.Latitude,
					Longitude = x.Longitude
				})).ToList(),
				Zones = cachedItem.Zones.Where((DangerZone x) => x.LatitudeMin < requestSquare.LatitudeTo && x.LatitudeMax > requestSquare.LatitudeFrom && x.LongitudeMin < requestSquare.LongitudeTo && x.LongitudeMax > requestSquare.LongitudeFrom).ToList()
			};
		}

		/// <summary>
		/// Returns null, and caches nothing, when the service returns null or anything inside
		/// throws, including a throw from AddSpeedcamsToCache; the error is logged instead of
		/// rethrown.
		/// </summary>
		private async Task<SpeedcamsCacheItem> DownloadSpeedcamsToCache(GeoSquare requestSquare)
		{
			SpeedcamsCacheItem result;
			try
			{
				this.Debug(Tag.SpeedcamsManager + "getting speedcams online for square: " + requestSquare.ToString());
				SpeedcamsQuery query = new SpeedcamsQuery
				{
					LatitudeFrom = requestSquare.LatitudeFrom,
					LatitudeTo = requestSquare.LatitudeTo,
					LongitudeFrom = requestSquare.LongitudeFrom,
					LongitudeTo = requestSquare.LongitudeTo,
					Premium = (byte)this._userSettingsManager.SpeedcamsMode
				};
				SpeedcamsAndZones speedcamsOnline = await this._httpProvider.GetSpeedcamsAndZonesAsync(query);
				if (speedcamsOnline != null)
				{
					this.Debug(string.Concat(new string[]
					{
						Tag.SpeedcamsManager,
						"speedcams loaded from API ",
						query.Premium.ToString(),
						" speedcams: ",
						speedcamsOnline.Speedcams.Count.ToString(),
						" zones: ",
						speedcamsOnline.Zones.Count.ToString()
					}));
					result = this.AddSpeedcamsToCache(requestSquare, speedcamsOnline);
				}
				else
				{
					result = null;
				}
			}
			catch (Exception ex)
			{
				this._loggingService.Error(Tag.SpeedcamsManager + " GetSpeedcamsAndZones-", ex);
				result = null;
			}
			return result;
		}

		/// <summary>
		/// Builds a new cache item and also copies each downloaded camera into existing items whose
		/// square contains it, replacing a match with the same SpeedcamId or appending. Zones go to
		/// items whose square intersects the zone's box. The new item is added only at the end, so
		/// it is never compared with itself.
		/// </summary>
		private SpeedcamsCacheItem AddSpeedcamsToCache(GeoSquare requestSquare, SpeedcamsAndZones speedcamsAndZones)
		{
			SpeedcamsCacheItem cacheItem = new SpeedcamsCacheItem
			{
				Square = requestSquare,
				LastUpdate = DateTime.UtcNow,
				Speedcams = new List<SpeedcamApp>(speedcamsAndZones.Speedcams.Count),
				Zones = new List<DangerZone>(speedcamsAndZones.Zones.Count)
			};
			foreach (SpeedcamApp speedcam in speedcamsAndZones.Speedcams)
			{
				cacheItem.Speedcams.Add(speedcam);
				foreach (SpeedcamsCacheItem item in from x in this._speedcamsCache
				where x.Square.IsPointInside(new GeoPosition
				{
					Latitude = speedcam.Latitude,
					Longitude = speedcam.Longitude
				})
				select x)
				{
					// SingleOrDefault throws if an existing item already holds two cameras with
					// this id, and the caller's catch then turns the whole download into null.
					SpeedcamApp speedcamFound = item.Speedcams.SingleOrDefault((SpeedcamApp x) => x.SpeedcamId == speedcam.SpeedcamId);
					if (speedcamFound != null)
					{
						int foundIndex = item.Speedcams.IndexOf(speedcamFound);
						item.Speedcams[foundIndex] = speedcam;
					}
					else
					{
						item.Speedcams.Add(speedcam);
					}
				}
			}
			foreach (DangerZone zone in speedcamsAndZones.Zones)
			{
				cacheItem.Zones.Add(zone);
				// The zone's bounds are copied into a GeoSquare so IntersectsArea can test overlap
				// with each cached square.
				GeoSquare zoneSquare = new GeoSquare();
				zoneSquare.LatitudeFrom = zone.LatitudeMin;
				zoneSquare.LatitudeTo = zone.LatitudeMax;
				zoneSquare.LongitudeFrom = zone.LongitudeMin;
				zoneSquare.LongitudeTo = zone.LongitudeMax;
				foreach (SpeedcamsCacheItem item2 in from x in this._speedcamsCache
				where x.Square.IntersectsArea(zoneSquare)
				select x)
				{
					DangerZone zoneFound = item2.Zones.SingleOrDefault((DangerZone x) => x.Id == zone.Id);
					if (zoneFound != null)
					{
						int foundIndex = item2.Zones.IndexOf(zoneFound);
						item2.Zones[foundIndex] = zone;
					}
					else
					{
						item2.Zones.Add(zone);
					}
				}
			}
			this._speedcamsCache.Add(cacheItem);
			return cacheItem;
		}

		/// <summary>
		/// Passed straight to the personal provider; positions are integer coordinates, and the
		/// change shows in the next GetSpeedcamsMerged call.
		/// </summary>
		public void AddPersonalSpeedcam(SpeedcamTypeEnum type, int latitude, int longitude)
		{
			this._personalProvider.AddSpeedcam(type, latitude, longitude);
		}

		/// <summary>
		/// Removal is by position only, with no type, and is handled by the personal provider.
		/// </summary>
		public void RemovePersonalSpeedcam(int latitude, int longitude)
		{
			this._personalProvider.RemoveSpeedcam(latitude, longitude);
		}

		/// <summary>
		/// One downloaded square: the cameras and zones it returned, plus any added later from
		/// overlapping downloads. LastUpdate is the time the square was downloaded and decides when
		/// it is stale.
		/// </summary>
		private class SpeedcamsCacheItem
		{
			public GeoSquare Square { get; set; }

			public DateTime LastUpdate { get; set; }

			public List<SpeedcamApp> Speedcams { get; set; }

			public List<DangerZone> Zones { get; set; }
		}
	}
}

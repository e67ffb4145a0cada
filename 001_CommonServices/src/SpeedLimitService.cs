/*
 * Tracks the speed limit of the road the vehicle is on from GPS updates. GPS events feed
 * ProcessGpsLocationChanged, which skips fixes within 20 m of the last check and refreshes a
 * cached set of road sections around the position when needed. It then derives a bearing and hands
 * off to MatchPositionToRoads, which picks a road on a pool thread and records a pending speed
 * change. A long-running worker loop polls every 500 ms and publishes that pending change once it
 * is over 3 s old or the checked position has moved more than 30 m from where it was recorded. Two
 * locks split the shared state: locker guards the linked road and last check position, and
 * cachingLocker guards the cached square and sections.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using Contracts;
using Model;
using Utils;

using Newtonsoft.Json;

namespace CommonServices
{
	public class SpeedLimitService
	{
		#region private fields

		readonly ILoggingService log = null;
		readonly IGeoLocationService gpsService = null;

		/// <summary>
		/// Set only in the constructor. When false, every GPS update takes the lost-GPS branch, and
		/// GetNearestRoad and GetCountrtyIso return empty results.
		/// </summary>
		bool enabled = false;

		/// <summary>
		/// The road chosen by the last completed match, guarded by locker. It is null when nothing
		/// matched or the GPS was lost.
		/// </summary>
		RoadGeometry linkedRoad = null;
		readonly object locker = new object();
		/// <summary>
		/// Set while a match runs, so positions that arrive meanwhile are dropped rather than
		/// queued.
		/// </summary>
		bool checkInProgress = false;
		/// <summary>
		/// Time a pending change was recorded; null means nothing is pending. The worker clears it
		/// when it publishes.
		/// </summary>
		DateTime? lastChangeTime = null;

		/// <summary>
		/// Pending limit in m/s together with its sign type; the worker copies both into
		/// CurrentSpeedLimit and CurrentSignType when it publishes.
		/// </summary>
		float speedLimitChange = 0.0f;
		SpeedLimitSignType signTypeChange = SpeedLimitSignType.Unknown;

		//offline
		GeoSquare cachedMapSquare = null;
		/// <summary>
		/// With squareCachingLastResponse this forces a refetch 60 s after a fetch whose results
		/// were flagged, even while the vehicle stays inside the square.
		/// </summary>
		DateTime? lastSquareCachingTime = null;
		/// <summary>
		/// Allows only one section fetch at a time.
		/// </summary>
		bool squareCachingInProgress = false;
		bool squareCachingLastResponse = false;
		readonly object cachingLocker = new object();

		/// <summary>
		/// Sections from the last fetch, keyed by SectionId. Null until the first fetch completes.
		/// </summary>
		IDictionary<string, RoadsSection> cachedSections = null;
		/// <summary>
		/// Scratch lists that are cleared and refilled by every match.
		/// </summary>
		readonly List<RoadsSection> possibleSections = new List<RoadsSection>();
		readonly List<RoadSelection> possibleRoads = new List<RoadSelection>();
		/// <summary>
		/// Roads seen in recent matches. They are pruned by distance and feed the joint graph used
		/// for route continuity.
		/// </summary>
		readonly Dictionary<RoadId, RoadGeometry> possibleRoadsDict = new Dictionary<RoadId, RoadGeometry>();
		/// <summary>
		/// Up to 5 recently selected roads, oldest first.
		/// </summary>
		readonly List<RoadGeometry> lastLinkedRoads = new List<RoadGeometry>();

		//online
		readonly A.RoadsSectionProvider onlineMapsManager = null;
		/// <summary>
		/// Stays null when storage is not ready or holds no map files.
		/// </summary>
		readonly RoadSpeedLimitProvider offlineMapsManager = null;
		
		//events
		SpeedlimitChangeHandler onSpeedlimitChange;
		SpeedlimitRoadChangeHandler onSpeedlimitRoadChange;
		SpeedlimitUnavailableHandler onSpeedlimitUnavailable;

		//speed limit change thread token
		CancellationTokenSource speedLimitChangeCancelToken = null;

		/// <summary>
		/// Position at which the pending change was recorded. The worker publishes early once
		/// LastCheckPos is more than 30 m away from it.
		/// </summary>
		GeoPosition gpsMatched = null;
		/// <summary>
		/// Recomputed by each match: the accuracy is max(GPS accuracy, 16) and the max distance is
		/// twice that plus recent movement.
		/// </summary>
		double mapMatchAccuracy, geoMaxMatchDistance;
		float currentSpeedMs;
		SpeedLimitSignType currentSignType;

		#endregion

		#region ctor

		/// <summary>
		/// The offline provider is built only when storage is ready and the maps folder holds at
		/// least one map file. The online provider is always created, and the worker loop is
		/// started last.
		/// </summary>
		public SpeedLimitService(
			ILoggingService loggingService,
			IGeoLocationService geolocationService,
			IFileStorage fileStorage,
			IDeviceInfoService deviceInfoService,
			INetworkService networkService,
			IConfigurationService configService,
			IUserSettingsManager settingsManager,
			bool startEnabled = true)
		{
			this.gpsService = geolocationService;
			this.gpsService.OnGpsLocationChanged += GpsLocationChanged;
			this.gpsService.OnGpsStatusChanged += GpsService_OnGpsStatusChanged;
			this.gpsService.OnGpsProviderChanged += GpsService_OnGpsProviderChanged;

			this.log = loggingService;

			this.enabled = startEnabled;

			// offline maps manager
			if (fileStorage.IsReady() && fileStorage.DirectoryExists(Constants.MapsPath))
			{
				var mapFiles = fileStorage.GetFiles(Constants.MapsPath, Constants.MapFileExtension);
				if (mapFiles != null && mapFiles.Count > 0)
				{
					// Opens one stream per map file through fileStorage.Read and passes the whole
					// list to the provider.
					var mapFilesStreams = mapFiles.Select(fileStorage.Read).ToList();
					offlineMapsManager = new RoadSpeedLimitProvider(mapFilesStreams, loggingService);
				}
			}

			onlineMapsManager = new A.RoadsSectionProvider(fileStorage, deviceInfoService, loggingService, networkService, configService, settingsManager);

			//speed limit worker thread start
			StartServiceThread();
		}

		#endregion

		#region public properties
		public bool Enabled
		{
			get { return enabled; }
		}
		/// <summary>
		/// Position of the last completed match, written under locker together with linkedRoad.
		/// </summary>
		public GeoPosition LastCheckPos { get; private set; }

		/// <summary>
		/// Fallback bearing for fixes without one that are 50 m or more from the last check.
		/// </summary>
		public float LastCheckBearing { get; private set; }

		public double MaxMatchDistance { get { return geoMaxMatchDistance; } private set { geoMaxMatchDistance = value; } }

		public double MatchAccuracy { get { return mapMatchAccuracy; } private set { mapMatchAccuracy = value; } }

		/// <summary>
		/// Current speed limit
		/// </summary>
		public float CurrentSpeedLimit { get { return currentSpeedMs; } private set { currentSpeedMs = value; } }

		/// <summary>
		/// Curret sign traffic type
		/// </summary>
		public SpeedLimitSignType CurrentSignType { get { return currentSignType; } private set { currentSignType = value; } }

		/// <summary>
		/// Exposes the live scratch list, whose contents are replaced on every match.
		/// </summary>
		public IList<RoadsSection> PossibleSections { get { return possibleSections; } }

		public IList<RoadSelection> PossibleRoads { get { return possibleRoads; } }

		#endregion

		#region public events
		/// <summary>
		/// Subscribe and unsubscribe without a lock: read the current delegate, build the combined
		/// one, and swap it in only if the field is unchanged, retrying otherwise. Concurrent
		/// subscribers therefore cannot overwrite each other.
		/// </summary>
		public event SpeedlimitChangeHandler OnSpeedlimitChange
		{
			add
			{
				SpeedlimitChangeHandler handler;
				SpeedlimitChangeHandler newHandler;

				do
				{
					handler = this.onSpeedlimitChange;
					newHandler = (SpeedlimitChangeHandler)Delegate.Combine(handler, value);
				} while (Interlocked.CompareExchange(ref this.onSpeedlimitChange, newHandler, handler) != handler);
			}
			remove
			{
				SpeedlimitChangeHandler handler;
				SpeedlimitChangeHandler newHandler;

				do
				{
					handler = this.onSpeedlimitChange;
					newHandler = (SpeedlimitChangeHandler)Delegate.Remove(handler, value);
				} while (Interlocked.CompareExchange(ref this.onSpeedlimitChange, newHandler, handler) != handler);
			}
		}

		/// <summary>
		/// Uses the same compare-exchange pattern as OnSpeedlimitChange.
		/// </summary>
		public event SpeedlimitRoadChangeHandler OnSpeedlimitRoadChange
		{
			add
			{
				SpeedlimitRoadChangeHandler handler;
				SpeedlimitRoadChangeHandler newHandler;

				do
				{
					handler = this.onSpeedlimitRoadChange;
					newHandler = (SpeedlimitRoadChangeHandler)Delegate.Combine(handler, value);
				} while (Interlocked.CompareExchange(ref this.onSpeedlimitRoadChange, newHandler, handler) != handler);
			}
			remove
			{
				SpeedlimitRoadChangeHandler handler;
				SpeedlimitRoadChangeHandler newHandler;

				do
				{
					handler = this.onSpeedlimitRoadChange;
					newHandler = (SpeedlimitRoadChangeHandler)Delegate.Remove(handler, value);
				} while (Interlocked.CompareExchange(ref this.onSpeedlimitRoadChange, newHandler, handler) != handler);
			}
		}

		/// <summary>
		/// Uses the same compare-exchange pattern as OnSpeedlimitChange.
		/// </summary>
		public event SpeedlimitUnavailableHandler OnSpeedlimitUnavailable
		{
			add
			{
				SpeedlimitUnavailableHandler handler;
				SpeedlimitUnavailableHandler newHandler;

				do
				{
					handler = this.onSpeedlimitUnavailable;
					newHandler = (SpeedlimitUnavailableHandler)Delegate.Combine(handler, value);
				} while (Interlocked.CompareExchange(ref this.onSpeedlimitUnavailable, newHandler, handler) != handler);
			}
			remove
			{
				SpeedlimitUnavailableHandler handler;
				SpeedlimitUnavailableHandler newHandler;

				do
				{
					handler = this.onSpeedlimitUnavailable;
					newHandler = (SpeedlimitUnavailableHandler)Delegate.Remove(handler, value);
				} while (Interlocked.CompareExchange(ref this.onSpeedlimitUnavailable, newHandler, handler) != handler);
			}
		}
		#endregion

		#region public methods

		/// <summary>
		/// Reads under locker, so the caller sees the road from a completed match as a whole.
		/// </summary>
		public RoadGeometry GetLinkedRoad()
		{
			RoadGeometry ret;
			lock(locker)
			{
				ret = linkedRoad;
			}
			return ret;
		}

		public Model.GeoSquare GetCacheSquare()
		{
			GeoSquare ret;
			lock (cachingLocker)
			{
				// Returns a new GeoSquare built from the cached one, or null before the first
				// fetch completes.
				ret = (cachedMapSquare != null) ? (GeoSquare)(new GeoSquare(cachedMapSquare)) : null;
			}
			return ret;
		}

		public GeoSquare GetOnlineSyncSquare()
		{
			return onlineMapsManager?.GetCurrentSquare();
		}

		public string GetTimeDomain(string sectionId, int domainId)
		{
			// Looks the section up under cachingLocker and returns null when the id is not cached.
			lock (cachingLocker)
			{
				RoadsSection section;
				if (cachedSections.TryGetValue(sectionId, out section))
				{
					return section.GetTimeDomain(domainId);
				}
			}
			return null;
		}
		#endregion

		#region worker thread
		/// <summary>
		/// The cancellation token is passed as the task's state object. WaitOne(500) both paces the
		/// loop and ends it when the token is cancelled.
		/// </summary>
		void StartServiceThread()
		{
			speedLimitChangeCancelToken = new CancellationTokenSource();

			Task thread = Task.Factory.StartNew(
				(tok) =>
				{
					CancellationToken cancellationToken = (CancellationToken)tok;
					while (true)
					{
						if (cancellationToken.WaitHandle.WaitOne(500))
							break;

						// Early publish: once the last checked position lies more than 30 m from
						// the match point (compared squared, 900), the pending change goes out
						// without waiting for the 3 s delay.
						if ((gpsMatched != null) && (LastCheckPos != null) && (gpsMatched.DistanceToSqr(LastCheckPos) > 30.0 * 30.0))
						{
							gpsMatched = null;
							lastChangeTime = null;

							CurrentSpeedLimit = speedLimitChange;
							CurrentSignType = signTypeChange;

							onSpeedlimitChange?.Invoke(speedLimitChange, signTypeChange);
						}
						else
						{
							if (lastChangeTime == null) continue;

							var now = DateTime.Now;
							var deltaTime = now - lastChangeTime;
							// Otherwise the change is published on the first poll after it is 3 s
							// old. For example, a change recorded at t=10.0 is skipped at 12.5 and
							// 13.0 and published at 13.5.
							if (deltaTime.Value.TotalSeconds <= 3) continue;

							// Both fields are cleared before invoking, so each recorded change is
							// published only once.
							gpsMatched = null;
							lastChangeTime = null;

							CurrentSpeedLimit = speedLimitChange;
							CurrentSignType = signTypeChange;

							onSpeedlimitChange?.Invoke(speedLimitChange, signTypeChange);
						}
							
					}
				}
				, speedLimitChangeCancelToken.Token
				, TaskCreationOptions.LongRunning
			);
		}
		#endregion

		#region position event handling

		void GpsLocationChanged(GpsLocation gpsLocation)
		{
			ProcessGpsLocationChanged(gpsLocation);
		}

		/// <summary>
		/// A disabled provider passes null, which clears the linked road the same way lost GPS
		/// does.
		/// </summary>
		void GpsService_OnGpsProviderChanged(bool isEnabled, string provName)
		{
			ProcessGpsLocationChanged(isEnabled ? gpsService.GetLastKnownLocation() : null);
		}

		void GpsService_OnGpsStatusChanged(GpsStatusEnum gpsStatus)
		{
			// Any status other than Available is treated as no position.
			ProcessGpsLocationChanged(
				(gpsStatus == GpsStatusEnum.Available) ? gpsService.GetLastKnownLocation() : null
			);
		}

		void ProcessGpsLocationChanged(GpsLocation gpsLocation)
		{
			// Lost GPS or disabled service. If a non-zero limit is shown and nothing is pending, a
			// change to 0 / Unknown is scheduled, and the worker publishes it 3 s later.
			// LastCheckPos is left unchanged.
			if ((!enabled) || (gpsLocation == null))
			{
				lock(locker)
				{
					linkedRoad = null;
				}
				if (currentSpeedMs > 0.0f)
				{
					if (lastChangeTime == null)
					{
						gpsMatched = null;
						lastChangeTime = DateTime.Now;

						signTypeChange = SpeedLimitSignType.Unknown;
						speedLimitChange = 0.0f;
					}
				}
				return;
			}

			// Positions are converted with GeoUtils.ToCyradexCoordinate before any distance test.
			var gpsPos = new GeoPosition(
				GeoUtils.ToCyradexCoordinate(gpsLocation.Lat),
				GeoUtils.ToCyradexCoordinate(gpsLocation.Lon)
			);

			// Drops fixes within 20 m of the last completed check.
			if (!NeedCheckPosition(gpsPos)) return;

			// The fetch completes asynchronously, so this match may still run against the previous
			// cache.
			if (CheckOfflineCacheUpdate(gpsPos))
				CacheOfflineMapsFiles(gpsPos);

			// -1 means the bearing is unknown. CheckRoadBearing accepts every road for a negative
			// bearing.
			float bearing = -1.0f;
			if (gpsLocation.HasBearing)
			{
				bearing = gpsLocation.Bearing;
			}
			else
			{
				// Without a GPS bearing, the bearing is taken from the last checked position when
				// that is under 50 m away. Because of the 20 m gate this means movement of 20–50
				// m; farther jumps reuse the last bearing. On the first fix it stays -1.
				lock (locker)
				{
					if (LastCheckPos != null)
					{
						if (gpsPos.DistanceToSqr(LastCheckPos) < 50.0 * 50.0)
						{
							bearing = (float)(LastCheckPos.BearingTo(gpsPos));
						}
						else
						{
							bearing = LastCheckBearing;
						}
					}
				}
			}
			MatchPositionToRoads(gpsPos, gpsLocation.Accuracy, bearing);
		}

		bool NeedCheckPosition(GeoPosition gpsPos)
		{
			// Returns true on the first fix; after that only for moves over 20 m (400 squared). A
			// 15 m move returns false.
			if (gpsPos == null) return false;

			lock(locker)
			{
				if (LastCheckPos == null) return true;

				return gpsPos.DistanceToSqr(LastCheckPos) > 20.0 * 20.0;
			}
		}

		bool CheckOfflineCacheUpdate(GeoPosition gpsPos)
		{
			// Returns true when nothing is cached, when the position has left the cached square,
			// or when the last fetch was flagged and is over 60 s old.
			if (squareCachingLastResponse && lastSquareCachingTime.HasValue)
			{
				DateTime now = DateTime.Now;
				TimeSpan? elapsed = now - lastSquareCachingTime;
				if (elapsed.Value.TotalSeconds > 60)
				{
					return true;
				}
			}

			return ((cachedMapSquare == null)||(!cachedMapSquare.IsPointInside(gpsPos)));
		}

		void CacheOfflineMapsFiles(GeoPosition gpsPos)
		{
			// Requests the sections in a square of radius 5000 around the position and, when the
			// request finishes, replaces the section map and the square together under
			// cachingLocker. If the request faults, the previous cache stays.
			RoadsDebug($"CacheOfflineMapsFiles  squareCachingInProgress={squareCachingInProgress}");

			if (squareCachingInProgress) return;	//one request at a time only

			try
			{
				// on first run check even if gps location is too close to last one
				bool checkTooCloseLocation = false;
				// Captured now and true only before any match has completed, so the continuation
				// can retry the first match.
				lock (locker)
				{
					if (LastCheckPos == null)		 { checkTooCloseLocation = true; }
				}

				squareCachingInProgress = true;
				// This local list collects the fetched sections and is separate from the
				// possibleSections field.
				var possibleSections = new List<RoadsSection>();

				var squarePath = GeoUtils.GetSquareByRadius(gpsPos.Latitude, gpsPos.Longitude, 5000);

				var tasks = new List<Task<Tuple<bool, IList<RoadsSection>>>>();

				tasks.Add( onlineMapsManager.GetRoadsSections(squarePath) );

				Task.Factory.ContinueWhenAll(tasks.ToArray(),
								   (results) =>
								   {
									   try
									   {
										   // WaitAll rethrows task faults as an
										   // AggregateException. On that path the old cache stays
										   // and no event fires.
										   Task.WaitAll(results);
									   }
									   catch(AggregateException )
									   {
										   this.squareCachingInProgress = false;
										   return;
									   }

									   // complete becomes true if any result is null or any
									   // result's first item is true.
									   bool complete = false;
									   foreach (Task<Tuple<bool, IList<RoadsSection>>> r in results)
									   {
										   if (r.Result == null)
										   {
											   complete = true;
											   continue;
										   }
										   possibleSections.AddRange(r.Result.Item2);
										   complete |= r.Result.Item1;
									   }
									   lock (cachingLocker)
									   {
										   // SectionId values must be unique across results,
										   // because ToDictionary throws on a duplicate key.
										   cachedSections = possibleSections.ToDictionary(o => o.SectionId);
										   cachedMapSquare = squarePath;
										   squareCachingLastResponse = complete;
										   lastSquareCachingTime = DateTime.Now;

										   // An empty fetch logs the position and raises
										   // OnSpeedlimitUnavailable.
										   if (cachedSections.Any() == false)
										   {
											   log.Warn(string.Format(Strings.Get("CalcSectionSelect_Empty"), gpsPos.Longitude.ToString(), gpsPos.Latitude.ToString()));
											   onSpeedlimitUnavailable?.Invoke(Strings.Get("Error_No_rds_files"));
										   }
									   }
									   squareCachingInProgress = false;
									   bool needMoreData = false;
									   // The first match may have run before any sections were
									   // cached and found nothing. If no road is linked yet,
									   // matching runs again at the last checked position (or the
									   // fetch position) with accuracy 16 and an unknown bearing.
									   if (checkTooCloseLocation)
									   {
										   GeoPosition gpsCheckPos = gpsPos;
										   lock (locker)
										   {
											   needMoreData = (linkedRoad == null);
											   if (LastCheckPos != null) { gpsCheckPos = LastCheckPos; }
										   }
										   if (needMoreData)
										   {
											   MatchPositionToRoads(gpsCheckPos, 16.0, -1.0f);
										   }
									   }
								   }
				);
			}
			catch (Exception ex)
			{
				// Catches failures that happen while the fetch is being started, as opposed to
				// failures inside the continuation.
				squareCachingInProgress = false;
				log.Error(Strings.Get("Error_Caching_Maps"), ex);
				onSpeedlimitUnavailable?.Invoke(Strings.Get("Error_Caching_Maps"));
			}
		}

		/// <summary>
		/// async void: the matching runs on the thread pool, and its result is then applied under
		/// locker. Overlapping calls return at once because of checkInProgress. Exceptions inside
		/// matchTask are swallowed and turn into a null road.
		/// </summary>
		async void MatchPositionToRoads(GeoPosition gpsPos, double gpsAccuracy, float bearing)
		{
			RoadsDebug("MatchPositionToRoads squareCachingInProgress=" + checkInProgress.ToString() );
			if (checkInProgress) return;

            try
			{
				checkInProgress = true;
 
				Func<RoadGeometry> matchTask = () =>
				{
					try
					{
						// For example, GPS accuracy 10 gives MatchAccuracy 16 and MaxMatchDistance
						// 32. A 40 m move since the last check raises it to 72; a move over 200 m
						// adds nothing.
						MatchAccuracy = Math.Max(gpsAccuracy, 16.0);
						MaxMatchDistance = MatchAccuracy * 2.0;

						lock(locker)
						{
							if (LastCheckPos != null)
							{
								var deltaPos = gpsPos.DistanceTo(LastCheckPos);
								if (deltaPos <= 200.0)
								{
									MaxMatchDistance += deltaPos;	//diff. pos from last check as additional error
								}
							}
						}

						// Matching runs in order: sections containing the point, then roads within
						// range, then ordering, then continuity-based choice.
						if (!SelectPossibleRoadSections(gpsPos, possibleSections))
						{
							onSpeedlimitUnavailable?.Invoke(Strings.Get("CalcSectionSelect_Empty"));
							return null;
						}

						if (!CalculateDistanceToPossibleRoads(gpsPos, possibleSections, possibleRoads))
						{
							onSpeedlimitUnavailable?.Invoke(Strings.Get("CalcRoadSelect_Empty"));
							return null;
						}

						// Marks the currently linked road so the comparer prefers it on near ties.
						if(linkedRoad != null)
						{
							var linked = possibleRoads.FirstOrDefault(o => o.Road.RoadId == this.linkedRoad.RoadId);
							if(linked != null)
							{
								linked.Priority = true;
							}
						}

						possibleRoads.Sort(CompareRoadsByDistanceAndBearing);
						UpdatePossibleRoadsDictionary(gpsPos, possibleRoads);

						// The list cannot be empty here, because CalculateDistanceToPossibleRoads
						// returned true.
						var selectedRoad = possibleRoads.First();
						// When the nearest road is not the current one, bearing and joint
						// continuity may pick another candidate.
						if(selectedRoad.Road != linkedRoad)
						{
							var bestRoad = SelectBestMatchingRoad(bearing, possibleRoads, linkedRoad, lastLinkedRoads, possibleRoadsDict);
							if (bestRoad != null)
								selectedRoad = bestRoad;
						}

						UpdateLastLinkedRoads(gpsPos, selectedRoad);
						return selectedRoad.Road;
					}
					catch { }
					return null;
				};

				var road = await Task.Run(matchTask);
				lock (locker)
				{
					// A null road is reported only when sections are cached, so no such report is
					// made before the first fetch.
					if (road == null)
					{
						if (cachedSections != null && cachedSections.Any())
						{
							log.Warn(Strings.Get("CalcRoadSelect_Empty"));
							onSpeedlimitUnavailable?.Invoke(Strings.Get("CalcRoadSelect_Not_Found"));
						}
					}

					if(road != null)
					{
						if(road.SpeedLimit == 0)
						{
							onSpeedlimitUnavailable?.Invoke(Strings.Get("Speed_limit_Not_Found"));
						}
					}

					// Change detection compares raw limits in the road's own unit. The converted
					// value is compared separately against the pending change.
					float oldSpeedLimit = (linkedRoad != null) ? linkedRoad.SpeedLimit : 0;
					float speedLimit = (road != null) ? road.SpeedLimit : 0;
					float speedMs = 0.0f;
					string countryISO = string.Empty;
					// The country's unit system decides the conversion: metric limits go through
					// KmHToMs and others through MpHToMS. A zero limit stays 0 m/s with an empty
					// ISO.
					if (!speedLimit.Equals(0.0f))
					{
						if (road != null)
						{
							countryISO = road.MapIso;
						}
						UnitSystem unitSystem = GeoUtils.GetUnitSystem(countryISO);
						speedMs = (unitSystem == UnitSystem.Metric) ? (float)UnitConversionUtils.KmHToMs(speedLimit, false) : (float)UnitConversionUtils.MpHToMS(speedLimit, false);
					}

					// A change is recorded when the raw limit differs from the old linked road's
					// limit, or when it is non-zero and its m/s value differs from the pending
					// one. Recording a change restarts the 3 s timer.
					if ((!speedLimit.Equals(oldSpeedLimit))||((speedLimit>0.0f)&&(!speedLimitChange.Equals(speedMs))))
					{
						var countrySignType = GeoUtils.GetSpeedLimitSignType(countryISO);
						gpsMatched = gpsPos;
						lastChangeTime = DateTime.Now;
						// With no previous road the timestamp is backdated 3 s, so the worker
						// publishes on its next poll, within 500 ms.
						if (linkedRoad == null)
						{
							lastChangeTime = lastChangeTime.Value.AddSeconds(-3);
						}
						signTypeChange = countrySignType;
						speedLimitChange = speedMs;
					}

					bool linkedChanged = true;
					// linkedRoad is replaced even by null, and OnSpeedlimitRoadChange fires after
					// every completed match.
					linkedRoad = road;
					LastCheckPos = gpsPos;
					LastCheckBearing = bearing;
					if(linkedChanged)
					{
						onSpeedlimitRoadChange?.Invoke();
					}

					// Reset inside the lock on success; the catch below resets it on failure.
					checkInProgress = false;
				}
			}
			catch(Exception ex)
			{
				checkInProgress = false;

				log.Error("Match position to roads error", ex);
				onSpeedlimitUnavailable?.Invoke("Match position to roads error");
			}
		}

		private bool SelectPossibleRoadSections(GeoPosition position, ICollection<RoadsSection> sections)
		{
			// The output list is cleared first, so a false result always leaves it empty.
			lock (cachingLocker)
			{
				sections.Clear();

				if ((cachedMapSquare == null)||(!cachedMapSquare.IsPointInside(position))) return false;

				if (cachedSections == null) return false;

				foreach (RoadsSection section in cachedSections.Select(o => o.Value))
				{
					// Offline sections that are not loaded are skipped unless the offline provider
					// reports that their speed limits come from MbTiles.
					if ((section is OfflineRoadsSection) && !section.IsLoaded() && !offlineMapsManager.IsSpeedLimitFromMbTiles((OfflineRoadsSection)section))
						continue;
					if (section.SectionBoundary.IsPointInside(position))
					{
						sections.Add(section);
					}
				}
			}
			return sections.Any();
		}

		/// <summary>
		/// Calc distances of all available sections to point
		/// </summary>
		private bool CalculateDistanceToPossibleRoads(GeoPosition position, IEnumerable<RoadsSection> sections, ICollection<RoadSelection> roads)
		{
			// The counters are used only for the debug line at the end.
			int allRoadsCount = 0, inRangeRoadsCount = 0, inRangeSegmentsCount = 0;

			roads.Clear();

			var dtStarted = DateTime.Now;

			foreach (var section in sections)
			{
				allRoadsCount += section.Roads.Count;
				
				foreach (var road in section.Roads)
				{
					// Coarse filter on the road's bounding circle. With radius 100 and
					// MaxMatchDistance 32, roads whose centre is more than 132 m away are skipped.
					var localErr = road.RoadBoundary.Radius + MaxMatchDistance;
					if(position.DistanceToSqr(road.RoadBoundary.Center) > localErr * localErr)
						continue;

					// A road with fewer than two points has no segment to measure.
					if (road.RoadPoints.Length <= 1) continue;

					inRangeRoadsCount++;
					inRangeSegmentsCount += road.RoadPoints.Length - 1;

					double minSegmentDist = double.MaxValue;
					int minSegmentId = -1;
					// Finds the nearest segment by squared distance; minSegmentId is the index of
					// that segment's first point.
					for (int i = 0; i < road.RoadPoints.Length - 1; i++)
					{
						double distToSegmentSqr = position.DistanceToSegmentSqr(road.RoadPoints.ElementAt(i), road.RoadPoints.ElementAt(i + 1));
						if (distToSegmentSqr < minSegmentDist)
						{
							minSegmentDist = distToSegmentSqr;
							minSegmentId = i;
						}
					}

					// The road is rejected when even its nearest segment lies beyond
					// MaxMatchDistance.
					if(minSegmentDist > MaxMatchDistance * MaxMatchDistance)
						continue;

					// Refreshes the timed speed and direction of each accepted road, using one
					// timestamp for the whole pass.
					UpdateGeoMapsData(section, road, dtStarted);

					// The selection stores the real distance, the square root of the squared
					// minimum.
					var roadSelection = new RoadSelection(road, section.SectionId, Math.Sqrt(minSegmentDist), minSegmentId);
					roads.Add(roadSelection);
				}
			}

			RoadsDebug("All Roads=" + allRoadsCount.ToString() + ", inRange=" + inRangeRoadsCount.ToString() + ", segments=" + inRangeSegmentsCount.ToString());
			return roads.Any();
		}

		private void UpdatePossibleRoadsDictionary(GeoPosition gpsPos, List<RoadSelection> possibleRoads)
		{
			// Prunes roads whose bounding circle plus 1000 m no longer reaches the position,
			// except the linked road and the recent roads. The current candidates are then added
			// or replaced, which keeps the joint graph around recent travel.
			try
			{
				List<RoadId> removeIds = new List<RoadId>();
				foreach (var roadInDict in possibleRoadsDict)
				{
					if (linkedRoad != null)
					{
						if (roadInDict.Value.RoadId == linkedRoad.RoadId) continue;
					}
					if (lastLinkedRoads.Any(x => x.RoadId == roadInDict.Value.RoadId)) continue;		//do not remove from previous roads as nothing to be matched afterwards
					int localErr = roadInDict.Value.RoadBoundary.Radius + 1000;
					if (gpsPos.DistanceToSqr(roadInDict.Value.RoadBoundary.Center) > localErr * localErr)
					{
						removeIds.Add(roadInDict.Value.RoadId);
					}
				}
				foreach (RoadId roadId in removeIds)
				{
					possibleRoadsDict.Remove(roadId);
				}
				foreach (var roadSelect in possibleRoads)
				{
					if (!possibleRoadsDict.ContainsKey(roadSelect.Road.RoadId))
					{
						possibleRoadsDict.Add(roadSelect.Road.RoadId, roadSelect.Road);
					}
					else {
						possibleRoadsDict[roadSelect.Road.RoadId] = roadSelect.Road;	//reload
					}
				}
			} catch (Exception ex) { RoadsDebug("UpdatePossibleRoadsDictionar error" + ex); }
		}

		private void UpdateLastLinkedRoads(GeoPosition gpsPos, RoadSelection roadSelect)
		{
			// Drops each other recent road whose nearest segment is over 1 km away. The inner loop
			// stops at the first segment within 1 km, since only the threshold matters.
			for (int i = 0; i < lastLinkedRoads.Count; i++)
			{
				var lastRoad = lastLinkedRoads[i];
				if (!lastRoad.RoadId.Equals(roadSelect.Road.RoadId))
				{
					double minSegmentDist = double.MaxValue;
					for (int j = 0; j < lastRoad.RoadPoints.Length - 1; j++)
					{
						double distToSegmentSqr = gpsPos.DistanceToSegmentSqr(lastRoad.RoadPoints.ElementAt(j), lastRoad.RoadPoints.ElementAt(j + 1));	// does not depend on actual shape of road: e.g. priority link will also generate dist. to normal link
						if (distToSegmentSqr < minSegmentDist) { minSegmentDist = distToSegmentSqr; }
						if (distToSegmentSqr < 1000.0 * 1000.0) break;	//normal case, even wide road has less wrong distance than 1km
					}
					if (minSegmentDist > 1000.0 * 1000.0)
					{
						// i-- keeps the index on the element that moved into the removed slot.
						lastLinkedRoads.RemoveAt(i--);
					}
				}
			}
			// The selected road is appended only if it is not already in the list, so each road
			// appears at most once.
			if (lastLinkedRoads.All(o => !o.RoadId.Equals(roadSelect.Road.RoadId)))
			{
				lastLinkedRoads.Add(roadSelect.Road);
				// At most 5 recent roads are kept; the newest is appended at the end, so when
				// trimming is needed the oldest entries at the front are dropped.
				if (lastLinkedRoads.Count > 5)
				{
					lastLinkedRoads.RemoveRange(0, lastLinkedRoads.Count - 5);
				}
			}
		}

		private void RoadsDebug(string info)
		{
			log?.Debug(info);
		}

		/// <summary>
		/// Check is road matches GPS bearing criteria
		/// </summary>
		private bool CheckRoadBearing(RoadSelection road, float gpsBearing, float allowedDiff)
		{
			// A negative GPS bearing accepts every road. The difference is folded into 0..180, so
			// GPS 350 against segment 10 gives 340, then 20. One-way roads are checked only in
			// their open direction(s). The last computed BearingDiff stays on the selection for
			// later ranking.
			if (gpsBearing < 0.0) return true;

			float bearing = road.SegmentBearing;
			road.BearingDiff = Math.Abs(gpsBearing - bearing);
			if (road.BearingDiff > 180) road.BearingDiff = 360 - road.BearingDiff;

			if (road.Road.IsOpenPositiveDir)
			{
				if (road.BearingDiff < allowedDiff) return true;
			}
			if (road.Road.IsOpenNegativeDir)
			{
				// For the reverse direction the segment bearing is turned by 180. For example,
				// segment 100 becomes 280, and GPS 270 then differs by 10, which passes a 45
				// limit.
				bearing += 180.0f;
				if (bearing > 360.0) bearing -= 360.0f;
				road.BearingDiff = Math.Abs(gpsBearing - bearing);
				if (road.BearingDiff > 180) road.BearingDiff = 360 - road.BearingDiff;
				if (road.BearingDiff < allowedDiff) return true;
			}
			return false;
		}

		private RoadSelection SelectBestMatchingRoad(
			float bearing,
			List<RoadSelection> roadsWithDistance,
			RoadGeometry currentRoad,
			IReadOnlyList<RoadGeometry> lastRoads,
			IDictionary<RoadId, RoadGeometry> allRoads)
		{
			// With no current road, or one no longer in the graph, the result is the first road
			// within mapMatchAccuracy whose bearing is within 45; otherwise the nearest road. The
			// possibleRoads field is the same list the caller passes as roadsWithDistance.
			if (currentRoad == null || !allRoads.ContainsKey(currentRoad.RoadId))
			{
				if (bearing >= 0)
				{
					var roadsWithBearing = possibleRoads.Where(o => (o.Distance < mapMatchAccuracy && CheckRoadBearing(o, bearing, 45.0f))).ToList();
					if (roadsWithBearing.Count > 0)
					{
						return roadsWithBearing.First();
					}
				}
				return possibleRoads.First();
			}

			var roadsBearingMatched = new List<RoadSelection>();

			// The joint graph is built from every road in the dictionary, so every road id found
			// at a joint is a dictionary key.
			var roadsWithJoint = CreateRoadsJointStructure(allRoads.Values.ToList());

			foreach (RoadSelection road in roadsWithDistance)
			{
				// The candidates are sorted, so the first one beyond mapMatchAccuracy ends the
				// scan.
				if(road.Distance > mapMatchAccuracy) break;
				if (CheckRoadBearing(road, bearing, 45.0f))
				{
					if (road.Road.RoadId != currentRoad.RoadId)
					{
						// Another road counts only if some recent road, newest first, reaches it
						// through joints. With an unknown bearing the first such road is returned
						// at once.
						if (lastRoads.Any())
						{
							for (int i = lastRoads.Count - 1; i >= 0; i--)
							{
								if (CheckRoadJoint(lastRoads[i], road.Road, allRoads, roadsWithJoint))
								{
									if (bearing < 0)
									{
										return road;
									}
									roadsBearingMatched.Add(road);
									break;
								}
								// Used flags are reset after each search, so the next search can
								// revisit the same joints.
								RestoreUsedFlagInRoadsJoints(roadsWithJoint);
							}
						}
					}
					else
					{
						if (bearing < 0)
						{
							return road;
						}
						roadsBearingMatched.Add(road);
					}
				}
				RestoreUsedFlagInRoadsJoints(roadsWithJoint);
			}
			if (roadsBearingMatched.Any())
			{
				// Among bearing-matched roads whose RoadClass is at least the current road's, the
				// ones within 8 m of the first are ranked by bearing difference. That winner is
				// returned if it is within 8 m of the overall first match.
				var sameMatched = roadsBearingMatched.Where(o => o.Road.RoadClass >= currentRoad.RoadClass).ToList();
				if (sameMatched.Any())
				{
					var bestDiff = sameMatched.Where(o => Math.Abs(sameMatched.First().Distance - o.Distance) < 8.0).ToList();
					if (bestDiff.Any())
					{
						bestDiff.Sort((a, b) => a.BearingDiff.CompareTo(b.BearingDiff));
					}
					else {
						bestDiff.Insert(0, sameMatched.First());
					}

					// add some margin to prefer current road
					if (Math.Abs(bestDiff.First().Distance - roadsBearingMatched.First().Distance) < 8.0)
					{
						return bestDiff.First();
					}
				}
				return roadsBearingMatched.First();
			}
			// Fallback: the first road within geoMaxMatchDistance whose bearing is within 45, else
			// the nearest road.
			if (bearing >= 0)
			{
				var roadsInError = roadsWithDistance.Where(o => (o.Distance < geoMaxMatchDistance && CheckRoadBearing(o, bearing, 45.0f))).ToList();
				if (roadsInError.Any())
				{
					return roadsInError.First();
				}
			}

			return roadsWithDistance.First();
		}

		/// <summary>
		/// Roads more than 8 m apart are ordered by distance. Within 8 m, a bearing-difference gap
		/// over 5 decides. Otherwise the Priority road comes first. For example, 10 m and 15 m with
		/// differences 30 and 5 put the 15 m road first.
		/// </summary>
		public int CompareRoadsByDistanceAndBearing(RoadSelection road1, RoadSelection road2)
		{
			if (road1 == null || road2 == null)
				return 0;

			double distDiff = Math.Abs(road1.Distance - road2.Distance);
			if (distDiff > 8.0)
				return road1.Distance.CompareTo(road2.Distance);

			float bearingDiffDiff = Math.Abs(road1.BearingDiff - road2.BearingDiff);
			if (bearingDiffDiff > 5.0f)
				return road1.BearingDiff.CompareTo(road2.BearingDiff);

			if (road1.Priority && !road2.Priority)
				return -1;
			if (road2.Priority && !road1.Priority)
				return 1;
			return 0;
		}

		private bool CheckRoadJoint(RoadGeometry road, RoadGeometry nextRoad, IDictionary<RoadId, RoadGeometry> roads, IDictionary<ulong, RoadJoint> joints)
		{
			// Depth-first search from each open end of the road through the joints. Used marks
			// visited joints so cycles end.
			if (road.IsOpenNegativeDir)
			{
				ulong jointId = RoadJoint.CreateId(road.StartPosition());
				RoadJoint joint;
				if (joints.TryGetValue(jointId, out joint) && !joint.Used)
				{
					if (joint.ConnectedRoads.Any(o => o == nextRoad.RoadId))
					{
						// nextRoad is reachable only if it can be driven away from this joint:
						// forward when the joint is its start, backward otherwise.
						return (joint.JointId == RoadJoint.CreateId(nextRoad.StartPosition()) ? nextRoad.IsOpenPositiveDir : nextRoad.IsOpenNegativeDir);
					}
					joint.Used = true;
					foreach (RoadId otherRoadId in joint.ConnectedRoads)
					{
						if (otherRoadId != road.RoadId)
						{
							var fromOtherRoad = roads[otherRoadId];
							// Continues only along other roads that can be left through this
							// joint, using the same start/end rule as for nextRoad.
							var canUseOther = (joint.JointId == RoadJoint.CreateId(fromOtherRoad.StartPosition())) ? fromOtherRoad.IsOpenPositiveDir : fromOtherRoad.IsOpenNegativeDir;
							if (canUseOther)
							{
								if (CheckRoadJoint(fromOtherRoad, nextRoad, roads, joints)) return true;
							}
						}
					}
				}
			}
			if (road.IsOpenPositiveDir)
			{
				ulong jointId = RoadJoint.CreateId(road.EndPosition());
				RoadJoint joint;
				if (joints.TryGetValue(jointId, out joint) && !joint.Used)
				{
					if (joint.ConnectedRoads.Any(o => o == nextRoad.RoadId))
					{
						return (joint.JointId == RoadJoint.CreateId(nextRoad.StartPosition())) ? nextRoad.IsOpenPositiveDir : nextRoad.IsOpenNegativeDir;
					}
					joint.Used = true;
					foreach (RoadId otherRoadId in joint.ConnectedRoads)
					{
						if (otherRoadId != road.RoadId)
						{
							var fromOtherRoad = roads[otherRoadId];
							var canUseOther = (joint.JointId == RoadJoint.CreateId(fromOtherRoad.StartPosition())) ? fromOtherRoad.IsOpenPositiveDir : fromOtherRoad.IsOpenNegativeDir;
							if (canUseOther)
							{
								if (CheckRoadJoint(fromOtherRoad, nextRoad, roads, joints)) return true;
							}
						}
					}
				}
			}
			return false;
		}

		private IDictionary<ulong, RoadJoint> CreateRoadsJointStructure(IList<RoadGeometry> roads)
		{
			// Returns null for a null or empty list. The caller always passes a list that holds at
			// least the current road.
			if (roads == null) return null;
			if(!roads.Any()) return null;

			var ret = new Dictionary<ulong, RoadJoint>();
			foreach(RoadGeometry road in roads)
			{
				RoadJoint roadJoint;
				// Endpoints that map to the same RoadJoint.CreateId share one joint that lists
				// every road touching it.
				var jointId = RoadJoint.CreateId(road.StartPosition());
				if(ret.TryGetValue(jointId, out roadJoint))
				{
					roadJoint.AddRoad(road.RoadId);
				}
				else
				{
					roadJoint = new RoadJoint(jointId);
					roadJoint.AddRoad(road.RoadId);
					ret.Add(jointId, roadJoint);
				}
				jointId = RoadJoint.CreateId(road.EndPosition());
				if (ret.TryGetValue(jointId, out roadJoint))
				{
					roadJoint.AddRoad(road.RoadId);
				}
				else
				{
					roadJoint = new RoadJoint(jointId);
					roadJoint.AddRoad(road.RoadId);
					ret.Add(jointId, roadJoint);
				}
			}
			// Joints with only one road are dead ends and are removed, so the search never steps
			// through them.
			var badEnds = ret.Where(o => o.Value.ConnectedRoads.Count <= 1).ToList();
			foreach(var one in badEnds)
			{
				ret.Remove(one.Key);
			}
			return ret;
		}

		private void RestoreUsedFlagInRoadsJoints(IDictionary<ulong, RoadJoint> joints)
		{
			// Clears the Used flag of every joint by iterating a snapshot of the dictionary.
			foreach (var joint in joints.ToList())
			{
				joint.Value.Used = false;
			}
		}

		private string GetCurrentCountryISO(GeoPosition pos, float bearing)
		{
			// Monitor locks are re-entrant, so the nested lock in GetNearestRoadUnlocked does not
			// block this thread.
			lock (cachingLocker)
			{
				string iso = string.Empty;

				if ((cachedMapSquare == null) || (!cachedMapSquare.IsPointInside(pos))) return iso;

				if ((cachedSections == null) || (cachedSections.Count() == 0)) return iso;

				// Returns the ISO shared by all cached sections. As soon as two sections differ,
				// it falls back to the ISO of the nearest road.
				foreach (var r in cachedSections.Values)
				{
					if (string.IsNullOrEmpty(iso))
						iso = r.MapIso;
					else if (iso != r.MapIso)
					{
						iso = string.Empty;
						break;
					}
				}
				if (!string.IsNullOrEmpty(iso)) return iso;
				var road = GetNearestRoadUnlocked(pos, bearing);
				if (road != null) { iso = road.MapIso; }
				return iso;
			}
		}

		private RoadGeometry GetNearestRoadUnlocked(GeoPosition pos, float bearing)
		{
			// Returns the road with the nearest segment among the sections containing the
			// position, or null outside the cached square.
			lock (cachingLocker)
			{
				if ((cachedMapSquare == null) || (!cachedMapSquare.IsPointInside(pos))) return null;

				if (cachedSections == null) return null;

				double minSegmentDist = double.MaxValue;

				// The second argument scales the search radius; callers here pass GPS accuracy, so
				// an accuracy of 20 gives 40 and 10 gives 32.
				double retryMatchDistance = Math.Max(bearing, 16.0) * 2.0;
				RoadsSection roadsSection = null;
				RoadGeometry road = null;
				foreach (var sectionIt in cachedSections)
				{
					var section = sectionIt.Value;
					if ((section is OfflineRoadsSection) && (!section.IsLoaded() && !offlineMapsManager.IsSpeedLimitFromMbTiles((OfflineRoadsSection)section)))
						continue;
					if (section.SectionBoundary.IsPointInside(pos))
					{
						foreach (RoadGeometry r in section.Roads)
						{
							var localErr = r.RoadBoundary.Radius + retryMatchDistance;
							if (pos.DistanceToSqr(r.RoadBoundary.Center) > localErr * localErr)
								continue;

							if (r.RoadPoints.Length <= 1) continue;

							for (int i = 0; i < r.RoadPoints.Length - 1; i++)
							{
								double distToSegmentSqr = pos.DistanceToSegmentSqr(r.RoadPoints.ElementAt(i), r.RoadPoints.ElementAt(i + 1));
								if (distToSegmentSqr < minSegmentDist)
								{
									minSegmentDist = distToSegmentSqr;
									road = r;
									roadsSection = section;
								}
							}
						}
					}
				}

				// Timed restrictions are refreshed only for the road that is returned.
				if (road is object)
				{
					UpdateGeoMapsData(roadsSection, road, DateTime.Now);
				}

				return road;
			}
		}

		public async Task<RoadGeometry> GetNearestRoad(GpsLocation gpsLocation)
		{
			// The cache refresh is asynchronous, so the lookup uses whatever is cached at that
			// moment. Any error returns null.
			Func<RoadGeometry> matchTask = () =>
			{
				try
				{
					var gpsPos = new GeoPosition(
						GeoUtils.ToCyradexCoordinate(gpsLocation.Lat),
						GeoUtils.ToCyradexCoordinate(gpsLocation.Lon)
					);
					if (CheckOfflineCacheUpdate(gpsPos))
					{
						CacheOfflineMapsFiles(gpsPos);
					}
					return GetNearestRoadUnlocked(gpsPos, gpsLocation.Accuracy);
				}
				catch { }
				return null;
			};
			if (!enabled) return null;

			return await Task.Run(matchTask);
		}

		public async Task<string> GetCountrtyIso(GpsLocation gpsLocation)
		{
			string iso = string.Empty;
			// iso is written by the closure and read after the await. Errors leave it empty.
			Action matchTask = () =>
			{
				try
				{
					var gpsPos = new GeoPosition(
						GeoUtils.ToCyradexCoordinate(gpsLocation.Lat),
						GeoUtils.ToCyradexCoordinate(gpsLocation.Lon)
					);
					if (CheckOfflineCacheUpdate(gpsPos))
					{
						CacheOfflineMapsFiles(gpsPos);
					}
					iso = GetCurrentCountryISO(gpsPos, gpsLocation.Accuracy);
				}
				catch { }
			};
			if (!enabled) return string.Empty;

			await Task.Run(matchTask);
			return iso;
		}

		/// <summary>
		/// Get active time domain (if any) for the road and check its time restrictions
		/// </summary>
		private void UpdateGeoMapsData(RoadsSection section, RoadGeometry road, DateTime dtNow)
		{
			// Roads without timed restrictions keep their current values.
			if (!road.HasTimedRestrictions(RestrictionInTime.RestrictionType.Any))
				return;

			// The first speed restriction whose time domain, found in the section by offset and
			// parsed, contains dtNow replaces the default speed. Missing or unparsable domains are
			// skipped.
			var roadSpeed = road.DefSpeedLimit;
			foreach (RestrictionInTime restriction in road.Restrictions)
			{
				if (restriction.Type == RestrictionInTime.RestrictionType.Speed)
				{
					string domainString = section.GetTimeDomain(restriction.TimeDomainOffset);
					if (string.IsNullOrEmpty(domainString)) continue;
					var domain = Utils.TimeDomains.Parse(domainString);
					if (domain == null) continue;
					if (domain.IsTimeInDomain(dtNow))
					{
						roadSpeed = restriction.Value;
						break;
					}
				}
			}

			var roadDirection = road.DefDirection;
			foreach (RestrictionInTime restriction in road.Restrictions)
			{
				if (restriction.Type == RestrictionInTime.RestrictionType.Direction)
				{
					string domainString = section.GetTimeDomain(restriction.TimeDomainOffset);
					if (string.IsNullOrEmpty(domainString)) continue;
					var domain = Utils.TimeDomains.Parse(domainString);
					if (domain == null) continue;
					if (domain.IsTimeInDomain(dtNow))
					{
						// The restriction value is cast to the direction enum.
						roadDirection = (RoadGeometry.DirectionEnum)restriction.Value;
						break;
					}
				}
			}

			// Both values are always written, so the defaults come back once no domain is active.
			road.UpdateTimedRestrictions(roadDirection, roadSpeed);
		}

		#endregion

		#region mapUpdating

		public void StopService()
		{
			onlineMapsManager?.Reset();
		}

		private void NotifyUpdateProgress(string progress)
		{
			onSpeedlimitUnavailable?.Invoke(progress);
		}
		#endregion
	}
}

/*
 * Tracks nearby speed cameras and danger zones as the device moves, and raises events when the
 * driver comes near them or leaves them. Each GPS fix updates the heading and recomputes distance
 * and relative bearing for the cameras and zones already held. When the download interval has
 * passed, it also starts a merged download from SpeedcamManager. Warnings are then evaluated on a
 * background task against a comet-shaped area whose size depends on speed. The GPS callback,
 * download continuations and background tasks share the camera and zone lists, which are guarded
 * by locking the lists themselves. Trap reports and ratings that cannot be sent are queued and
 * flushed, one flush at a time, when network access returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Contracts;
using Model;
using Utils;

namespace CommonServices {
	public sealed class SpeedcamWarningManager {
		/// <summary>
		/// Alert events fire from the background warning task or from the GPS callback, not
		/// necessarily on the thread that subscribed. CheckSpeedcamWarnings does nothing while
		/// OnSpeedcamAlerted has no subscriber.
		/// </summary>
		public event SpeedcamAlertedHandler OnSpeedcamAlerted;
		public event NoSpeedcamAlertedHandler OnNoSpeedcamAlerted;
		public event ZoneAlertedHandler OnZoneAlerted;
		public event NoZoneAlerted OnNoZoneAlerted;
		public event SpeedcamReportingCompleteHandler OnReportingComplete;
		public event SpeedcamRateCompleteHandler OnSpeedcamRateComplete;
		private readonly ILoggingService loggingService;
		private readonly IGeoLocationService geolocationService;
		private readonly INetworkService networkService;
		private readonly IConfigurationService configService;
		private readonly IGeocoderService geocoderService;
		private readonly IDeviceInfoService deviceInfoService;
		private readonly IUserSettingsManager userSettingsManager;
		private readonly SpeedcamManager speedcamManager;
		/// <summary>
		/// Set after construction through SetSpeedLimitService; while it is null, alerted cameras
		/// keep whatever speed-limit display value they already have.
		/// </summary>
		private SpeedLimitService speedLimitService;
		/// <summary>
		/// Used twice: as the query radius for each download and as the distance beyond which
		/// UpdateLocalSpeedcamList drops a held camera.
		/// </summary>
		private static int speedcamDownloadRadius = 30000;

		private GpsStatusEnum gpsStatus = GpsStatusEnum.Available;
		/// <summary>
		/// Caps how many newly downloaded cameras, nearest first, are added per merge; cameras
		/// already held are not counted against it.
		/// </summary>
		public static int maxSpeedcamCount = 20;

		/// <summary>
		/// Centre of the last download request; distances of newly merged cameras are measured from
		/// here rather than from the latest fix.
		/// </summary>
		private GpsLocation lastAskedLocation;
		private GpsLocation currentLocation;

		/// <summary>
		/// True from the start of a download until its merge finishes or fails; it blocks
		/// overlapping downloads.
		/// </summary>
		private bool actualisationWorking;

		/// <summary>
		/// Resolved addresses keyed by GeoId, so a camera that drops out of the list and is
		/// downloaded again gets its address back without a new geocoding call.
		/// </summary>
		private Dictionary<string, string> cachedAddressList = new Dictionary<string, string>();
		/// <summary>
		/// UTC time of the last fix above 2.77; DrivingSpeedReached treats the driver as driving
		/// for 30 minutes after it.
		/// </summary>
		private DateTime? lastDrivingSpeedReached = null;
		/// <summary>
		/// Heading used for the BearingDiff of held cameras and zones; it only changes while
		/// moving, so it keeps the last moving direction when stopped.
		/// </summary>
		private short currentHeading = 0;

		/// <summary>
		/// One area definition per speed band, chosen by GetSpeedcamArea. For Close, the near comet
		/// has core radius 50, reach 200 and a skirt built from 150.
		/// </summary>
		private readonly Dictionary<WarningAreaArgs, WarningAreaDefinition> warningAreaDict =
			new Dictionary<WarningAreaArgs, WarningAreaDefinition> {
				{
					WarningAreaArgs.Close, new WarningAreaDefinition(50, 200, 150, 300, 125, 400, 100)
				}, {
					WarningAreaArgs.OutMY, new WarningAreaDefinition(50, 400, 200, 550, 150, 700, 100)
				}, {
					WarningAreaArgs.OutHighway, new WarningAreaDefinition(50, 600, 250, 800, 200, 1000, 100)
				}
			};

		private enum WarningAreaArgs {
			Close = 0,
			OutMY = 1,
			OutHighway = 2
		}

		/// <summary>
		/// Current speed band; it is fed back into GetSpeedcamArea so the band changes with
		/// hysteresis.
		/// </summary>
		private WarningAreaArgs warningAreaArgs;
		public WarningArea warnArea = new WarningArea();

		/// <summary>
		/// SpeedcamId of the camera currently alerted, or 0 when none is; an alert is raised only
		/// when the chosen id differs from this.
		/// </summary>
		private int currentAlertedSpeedcam;
		/// <summary>
		/// Guard against overlapping warning evaluations. It is set before Task.Run and cleared by
		/// the task's continuation, so GPS fixes that arrive meanwhile are skipped, not queued.
		/// </summary>
		private bool warningAsyncWorking;

		private List<CometSpeedcamReport> cachedSpeedcamReports = new List<CometSpeedcamReport>();
		private List<CometSpeedcamRating> cachedSpeedcamRates = new List<CometSpeedcamRating>();

		/// <summary>
		/// Single-slot semaphore that serialises the report flush and the rating flush so they
		/// never run at the same time.
		/// </summary>
		private readonly SemaphoreSlim semaphoreSlim = new SemaphoreSlim(1);

		/// <summary>
		/// Null until the first successful download. SpeedcamsActualisation uses it to allow a
		/// download while standing still and to time the next download.
		/// </summary>
		private DateTime? lastOnlineDownloaded { get; set; }
		private List<SpeedcamDistance> actualSpeedcams { get; set; }
		private List<DangerZone> actualZones { get; set; }
		private List<int> alertedCams { get; set; }
		private DangerZone alertedZone { get; set; }

		/// <summary>
		/// Subscribes to GPS, geocoder and network events, so this instance starts reacting as soon
		/// as those services raise them.
		/// </summary>
		public SpeedcamWarningManager(SpeedcamManager speedcamManager, IConfigurationService configService,
			ILoggingService loggingService, IGeoLocationService geolocationService, IGeocoderService geocoderService,
			INetworkService networkService, IDeviceInfoService deviceInfoService, IUserSettingsManager userSettingsManager)
		{
			alertedCams = new List<int>();
			actualSpeedcams = new List<SpeedcamDistance>();
			actualZones = new List<DangerZone>();
			this.speedcamManager = speedcamManager;
			this.geolocationService = geolocationService;
			this.geolocationService.OnGpsLocationChanged += GeolocationService_OnGpsLocationChanged;
			this.geolocationService.OnGpsStatusChanged += GeolocationService_OnGpsStatusChanged;
			this.geolocationService.OnGpsProviderChanged += GeolocationServiceOnGpsProviderChanged;
			this.geocoderService = geocoderService;
			this.geocoderService.OnGpsLocationReverseGeocodeCompleted += GeocoderService_OnGpsLocationReverseGeocodeCompleted;
			this.loggingService = loggingService;
			this.networkService = networkService;
			this.networkService.OnNetworkStateChanged += NetworkService_OnNetworkStateChanged;
			this.configService = configService;
			this.deviceInfoService = deviceInfoService;
			this.userSettingsManager = userSettingsManager;
		}

		public void SetSpeedLimitService(SpeedLimitService speedLimitService)
		{
			this.speedLimitService = speedLimitService;
		}

		/// <summary>
		/// Called when reverse geocoding for a camera completes. The result is applied only if that
		/// camera is still held and the result is not empty. It is also cached by GeoId,
		/// overwriting any earlier address.
		/// </summary>
		private void GeocoderService_OnGpsLocationReverseGeocodeCompleted(int speedcamId, string result)
		{
			lock (actualSpeedcams) {
				var speedcam = actualSpeedcams.FirstOrDefault(s => s.Speedcam.SpeedcamId == speedcamId);
				if (speedcam != null) {
					if (!string.IsNullOrEmpty(result)) {
						speedcam.Speedcam.AddressInfo = result;
						speedcam.Speedcam.AddressResolved = true;
						if (cachedAddressList.ContainsKey(speedcam.Speedcam.GeoId)) {
							cachedAddressList[speedcam.Speedcam.GeoId] = result;
						} else {
							cachedAddressList.Add(speedcam.Speedcam.GeoId, result);
						}
					}
				}
			}
		}

		/// <summary>
		/// A newly added location provider triggers a refresh from the last known location; removal
		/// does nothing.
		/// </summary>
		private void GeolocationServiceOnGpsProviderChanged(bool added, string provider)
		{
			if (added) {
				SpeedcamsActualisation(geolocationService.GetLastKnownLocation());
			}
		}

		/// <summary>
		/// The status is stored for GPSInaccurate; a return to Available triggers a refresh from
		/// the last known location.
		/// </summary>
		private void GeolocationService_OnGpsStatusChanged(GpsStatusEnum status)
		{
			gpsStatus = status;
			if (status == GpsStatusEnum.Available) {
				SpeedcamsActualisation(geolocationService.GetLastKnownLocation());
			}
		}

		/// <summary>
		/// When access returns, queued reports are flushed first and then queued ratings. Both
		/// flushes take the same semaphore.
		/// </summary>
		private async void NetworkService_OnNetworkStateChanged(bool hasAccess, bool connectionIsFast,
			NetworkTypeEnum type)
		{
			//online reporting
			if (hasAccess) {
				if (cachedSpeedcamReports.Any()) {
					await LogToCloudAndRemoveFromReportingList();
				}

				if (cachedSpeedcamRates.Any()) {
					await LogRateToCloudAndRemoveFromReportingList();
				}
			}
		}

		/// <summary>
		/// Main per-fix entry. The heading is updated only for a valid fix moving faster than 1.15.
		/// It takes the fix's own bearing when present, otherwise the bearing from the previous fix
		/// to this one. currentLocation is replaced before refresh and warning check because both
		/// read it.
		/// </summary>
		private void GeolocationService_OnGpsLocationChanged(GpsLocation location)
		{
			if (location == null) {
				return;
			}

			try {
				if (location.IsValid() && location.Speed > 1.15) {
					if (location.HasBearing) {
						currentHeading = location.Bearing;
					} else if (currentLocation != null && currentLocation.IsValid()) {
						var lastPos = new GeoPosition(GeoUtils.ToCyradexCoordinate(currentLocation.Lat),
							GeoUtils.ToCyradexCoordinate(currentLocation.Lon));
						var newPos = new GeoPosition(GeoUtils.ToCyradexCoordinate(location.Lat),
							GeoUtils.ToCyradexCoordinate(location.Lon));
						currentHeading = (short)lastPos.BearingTo(newPos);
					}
					// Only a faster fix, above 2.77, counts as driving for ReportTrap's
					// DrivingSpeedReached check.
					if (location.Speed > 2.77) {
						lastDrivingSpeedReached = DateTime.UtcNow;
					}
				}

				currentLocation = location;
				SpeedcamsActualisation(location);
				CheckSpeedcamWarnings();
				
			} catch (Exception ex) {
				loggingService.Error(LogResourceHelper.GetMessage("mod_2403"), ex);
			}
		}

		/// <summary>
		/// Recomputes distances and relative bearings for held cameras and zones, re-sorts both
		/// lists nearest first, and starts a download when one is due. Sorted order matters:
		/// GetNearestSpeedcam takes the first camera, and zone alerts take the first containing
		/// zone.
		/// </summary>
		private void SpeedcamsActualisation(GpsLocation location)
		{
			if (location == null || !location.IsValid()) {
				return;
			}

			// After the first download, a fix with no positive speed skips the refresh entirely,
			// so a stopped device keeps its last distances.
			if (!(location.Speed > 0) && lastOnlineDownloaded != null) {
				return;
			}

			// Speedcam recalculation
			lock (actualSpeedcams) {
				if (actualSpeedcams != null) {
					foreach (var speedcamDistance in actualSpeedcams) {
						speedcamDistance.Distance = GeoUtils.DistanceBetweenPlaces(location.Lon, location.Lat,
							GeoUtils.FromCyradexCoordinate(speedcamDistance.Speedcam.Longitude),
							GeoUtils.FromCyradexCoordinate(speedcamDistance.Speedcam.Latitude));
					}
					actualSpeedcams.Sort((x, y) => x.Distance.CompareTo(y.Distance));

					if (actualSpeedcams.Any()) {
						var pos = new GeoPosition(GeoUtils.ToCyradexCoordinate(location.Lat),
							GeoUtils.ToCyradexCoordinate(location.Lon));
						foreach (var speedcamDistance in actualSpeedcams) {
							var posEnd = new GeoPosition(speedcamDistance.Speedcam.Latitude,
								speedcamDistance.Speedcam.Longitude);
							var res = pos.BearingTo(posEnd);
							// Relative bearing is wrapped into -180..180. Example: bearing 350 and
							// heading 10 give 340, which becomes -20, slightly to the left.
							var diff = res - currentHeading;
							if (Math.Abs(diff) > 180) {
								diff += (diff < 0) ? 360 : -360;
							}
							speedcamDistance.BearingDiff = diff;
						}
					}
				}
			}

			lock (actualZones) {
				if (actualZones != null) {
					if (actualZones.Any()) {
						var pos = new GeoPosition(GeoUtils.ToCyradexCoordinate(location.Lat),
							GeoUtils.ToCyradexCoordinate(location.Lon));
						// A zone's distance and bearing are measured to the centre of its bounding
						// rectangle, not to its nearest edge.
						foreach (var dangerZone in actualZones) {
							var posRect = new GeoSquare{LongitudeFrom = dangerZone.LongitudeMin,
								LatitudeFrom = dangerZone.LatitudeMin,
								LongitudeTo = dangerZone.LongitudeMax,
								LatitudeTo = dangerZone.LatitudeMax};
							var posCenter = posRect.GetCenter();
							var res = pos.BearingTo(posCenter);
							var diff = res - currentHeading;
							if (Math.Abs(diff) > 180) {
								diff += (diff < 0) ? 360 : -360;
							}
							dangerZone.BearingDiff = diff;
							dangerZone.Distance = GeoUtils.DistanceBetweenPlaces(location.Lon, location.Lat,
								GeoUtils.FromCyradexCoordinate(posCenter.Longitude),
								GeoUtils.FromCyradexCoordinate(posCenter.Latitude));
						}
						actualZones.Sort((x, y) => x.Distance.CompareTo(y.Distance));
					}
				}
			}

			// Downloads when none is running and either none has succeeded yet or at least
			// SpeedcamDownloadInterval seconds have passed since the last success, timed with
			// local clock time.
			if (!actualisationWorking && (lastOnlineDownloaded == null || (DateTime.Now.Subtract((DateTime)lastOnlineDownloaded).TotalSeconds >= configService.SpeedcamDownloadInterval))) {
				loggingService.Debug(string.Format(LogResourceHelper.GetMessage("mod_suspicious_gps"), location.Lon, location.Lat));
				var query = new SpeedcamsQuery() {
					DeviceId = deviceInfoService.DeviceID,
					Latitude = GeoUtils.ToCyradexCoordinate(location.Lat),
					Longitude = GeoUtils.ToCyradexCoordinate(location.Lon)
				};

				DownloadSpeedcamsAndWarning(query);
			}
		}

		/// <summary>
		/// Largest comet reach of the highway definition: the reaches are 600, 800, 1000, and the
		/// out comet reuses 1000, so this returns 1000.
		/// </summary>
		public int MaxWarnDistance {
			get {
				return Convert.ToInt32(warningAreaDict[WarningAreaArgs.OutHighway].CometParams.Max(x => x.Longitude));
			}

		}
		/// <summary>
		/// Chooses the speed band with hysteresis. Speed is converted to km/h first. At or below
		/// 60: OutHighway drops to OutMY, and below 55 it drops to Close, so 57 keeps the current
		/// band. Between 60 and 100 the band is OutMY, except that OutHighway is kept down to 95.
		/// Above 100, Close moves to OutMY first, so reaching OutHighway from Close takes two
		/// fixes.
		/// </summary>
		private WarningAreaArgs GetSpeedcamArea(WarningAreaArgs warnArgs, float speed)
		{
			var newWarnArgs = warnArgs;
			var speedKMh = UnitConversionUtils.MsToKmH(speed, false);
			if (speedKMh <= 60) {
				if (warnArgs > WarningAreaArgs.OutMY) {
					newWarnArgs = WarningAreaArgs.OutMY;
				} else {
					if (speedKMh < 55) {
						newWarnArgs = WarningAreaArgs.Close;
					}
				}
			} else if (speedKMh <= 100) {
				if (warnArgs != WarningAreaArgs.OutHighway || speedKMh < (100 - 5)) {
					newWarnArgs = WarningAreaArgs.OutMY;
				}
			} else {
				newWarnArgs = (warnArgs == WarningAreaArgs.Close ? WarningAreaArgs.OutMY : WarningAreaArgs.OutHighway);
			}
			return newWarnArgs;
		}

		/// <summary>
		/// Evaluates camera and zone alerts for the current fix on a background task. The
		/// candidates are cameras within the far comet's reach, filtered by view angle. A camera
		/// inside the core radius wins. Otherwise the first camera ahead inside the comet wins. An
		/// existing alert is kept while its camera stays inside the wider out area.
		/// </summary>
		private void CheckSpeedcamWarnings()
		{
			if (OnSpeedcamAlerted == null) {
				return;
			}

			if (warningAsyncWorking) {
				return;
			}

			try {
				warningAsyncWorking = true;

				// With warnings switched off, any active camera or zone alert is cleared with its
				// "no alert" event before returning.
				if (userSettingsManager.WarningsEnabled == false) {
					if (currentAlertedSpeedcam != 0) {
						currentAlertedSpeedcam = 0;
						OnNoSpeedcamAlerted();
					}

					if (alertedZone != null) {
						alertedZone = null;
						OnNoZoneAlerted();
					}
					warningAsyncWorking = false;
					return;
				}
				// The fix is captured before the task starts; CalculateAreas may copy the previous
				// bearing into this object when it has none.
				var location = currentLocation;

				Task.Run(async () => {
					warningAreaArgs = GetSpeedcamArea(warningAreaArgs, location.Speed);
					warnArea.CalculateAreas(location, warningAreaDict[warningAreaArgs]);
					// Only fixes that have a bearing, possibly inherited in CalculateAreas, are
					// evaluated. Otherwise the task ends without changing any alert.
					if (location.HasBearing) {
						//while warning we count with last valid heading counted from gps when not moving
						List<SpeedcamDistance> newAlertRange;
						SpeedcamDistance alertedSpeedcam = null;
						List<SpeedcamDistance> actualNearSpeedcams = null;

						lock (actualSpeedcams) {
							newAlertRange = actualSpeedcams.Where(x => x.Distance <= warnArea.FarComet.Longitude).ToList();
							if (newAlertRange.Any()) {
								actualNearSpeedcams = newAlertRange.Where(x => {
									// Cameras with non-zero trust and a known angle must face the
									// travel direction. All others, including zero-trust ones,
									// pass unfiltered.
									if (x.Speedcam.Trust != 0) {
										if (x.Speedcam.Angle != null) {
											return GetTrapViewAngle(x.Speedcam.Angle.Value, (short)warnArea.Bearing,
												x.Speedcam.BothWays);
										}
									}
									return true;
								}).ToList();
								actualNearSpeedcams.Sort((x, y) => x.Distance.CompareTo(y.Distance));
							}
						}

						if (actualNearSpeedcams != null) {
							// Something strictly inside the core radius switches to core mode,
							// where the nearest core camera is the default. When there are
							// several, the first one less than 90 degrees off the heading replaces
							// it.
							if (actualNearSpeedcams.Any(x => x.Distance < warnArea.CoreRadius)) {
								var warnedSpeedCams = actualNearSpeedcams.Where(x => x.Distance <= warnArea.CoreRadius).ToList();
								alertedSpeedcam = warnedSpeedCams.First();
								if (warnedSpeedCams.Count > 1) {
									foreach (var speedcamDistance in warnedSpeedCams) {
										var pos = new GeoPosition(speedcamDistance.Speedcam.Latitude, speedcamDistance.Speedcam.Longitude);
										var res = warnArea.Location.BearingTo(pos);
										var diff = res - warnArea.Bearing;
										if (Math.Abs(diff) > 180) {
											diff += (diff < 0) ? 360 : -360;
										}
										speedcamDistance.BearingDiff = diff;
										if (Math.Abs(diff) < 90) {
											alertedSpeedcam = speedcamDistance;
											break;
										}
									}
								}
							} else {
								// Outside the core, cameras are tried nearest first, and more than
								// 90 degrees off the heading are skipped. The first one inside the
								// comet for its distance band becomes the alert.
								foreach (var speedcamDistance in actualNearSpeedcams) {
									var pos = new GeoPosition(speedcamDistance.Speedcam.Latitude, speedcamDistance.Speedcam.Longitude);
									var res = warnArea.Location.BearingTo(pos);
									var diff = res - warnArea.Bearing;
									if (Math.Abs(diff) > 180) {
										diff += (diff < 0) ? 360 : -360;
									}
									speedcamDistance.BearingDiff = diff;
									if (Math.Abs(diff) > 90) {
										continue;
									}
									if (warnArea.IsInArea(pos, speedcamDistance.Distance)) {
										alertedSpeedcam = speedcamDistance;
										break;
									}
								}
							}
						}

						if (alertedSpeedcam != null) {
							// The same camera as before raises nothing. This return ends the task,
							// so the zone check below is also skipped for this fix.
							if (currentAlertedSpeedcam == alertedSpeedcam.Speedcam.SpeedcamId) {
								return;
							} else {
								// The display speed limit is filled in only once, while it is
								// still 0. The camera's own limit is used if positive, with the
								// sign type from the country code. Otherwise the nearest road's
								// limit and sign type are used, if a road is found.
								if (alertedSpeedcam.Speedcam.SpeedLimitUI == 0 && speedLimitService != null) {
									if (alertedSpeedcam.Speedcam.SpeedLimit > 0) {
										var countryIso = await speedLimitService.GetCountrtyIso(currentLocation);
										var system = GeoUtils.GetUnitSystem(countryIso);
										alertedSpeedcam.Speedcam.SignType = GeoUtils.GetSpeedLimitSignType(countryIso);
										alertedSpeedcam.Speedcam.SpeedLimitUI = Convert.ToInt32(alertedSpeedcam.Speedcam.SpeedLimit);
									} else {
										//search RoadInfo for match localized road layer
										var roadInfo = await speedLimitService.GetNearestRoad(currentLocation);
										if (roadInfo != null) {
											GeoUtils.GetUnitSystem(roadInfo.MapIso);
											alertedSpeedcam.Speedcam.SignType = GeoUtils.GetSpeedLimitSignType(roadInfo.MapIso);
											alertedSpeedcam.Speedcam.SpeedLimitUI = roadInfo.SpeedLimit;
										}
									}

								}
								currentAlertedSpeedcam = alertedSpeedcam.Speedcam.SpeedcamId;

								OnSpeedcamAlerted(alertedSpeedcam, currentLocation);
								return;
							}
						} else {

							// With no new candidate, an active alert is cleared only when its
							// camera is no longer among the near candidates or lies outside the
							// out area. This keeps the alert from flickering at the comet edge.
							if (currentAlertedSpeedcam != 0) {
								var outSpeedcam = true;
								if (actualNearSpeedcams != null) {
									var currentSpeedcam = actualNearSpeedcams.Find(x => x.Speedcam.SpeedcamId == currentAlertedSpeedcam);
									if (currentSpeedcam != null) {
										var pos = new GeoPosition(currentSpeedcam.Speedcam.Latitude, currentSpeedcam.Speedcam.Longitude);
										if (warnArea.IsInOutArea(pos, currentSpeedcam.Distance)) {
											outSpeedcam = false;
										}
									}
								}
								if (outSpeedcam) {
									currentAlertedSpeedcam = 0;
									OnNoSpeedcamAlerted();
								}
							}
						}

						var alertedHadZone = alertedZone != null;

						// A zone alert lasts until the position leaves that zone, regardless of
						// distance ordering.
						if (alertedZone != null) {
							if (!alertedZone.ContainsPoint(GeoUtils.ToCyradexCoordinate(currentLocation.Lat), GeoUtils.ToCyradexCoordinate(currentLocation.Lon))) {
								alertedZone = null;
							}
						}

						if (alertedZone == null) {
							int lat = GeoUtils.ToCyradexCoordinate(currentLocation.Lat);
							int lon = GeoUtils.ToCyradexCoordinate(currentLocation.Lon);
							lock (actualZones) {
								// Zones are sorted by centre distance, so the nearest containing
								// zone is chosen. The "no zone" event fires only when a zone had
								// been alerted before this check.
								alertedZone = actualZones.FirstOrDefault(x => x.ContainsPoint(lat, lon));
							}

							if (alertedZone != null) {
								OnZoneAlerted(alertedZone);
							} else if (alertedHadZone) {
								OnNoZoneAlerted();
							}
						}

					}
				}).ContinueWith(x => warningAsyncWorking = false);
			} catch {
				warningAsyncWorking = false;
			}
		}

		/// <summary>
		/// The camera passes when GeoUtils.AngleDiff between its angle and the heading is at most
		/// 45. Cameras marked both-ways also pass above 135, which covers traffic from the opposite
		/// side.
		/// </summary>
		private bool GetTrapViewAngle(short speedcamAngle, short currentHeading, bool bothWays)
		{
			var diff = GeoUtils.AngleDiff(speedcamAngle, currentHeading);
			if (bothWays) {
				return diff <= 45 || diff > 135;
			}
			return diff <= 45;
		}

		/// <summary>
		/// The list is kept sorted, so the first element is the nearest. A partial copy with id,
		/// address, type and distance is returned, or null when the list is empty.
		/// </summary>
		public SpeedcamDistance GetNearestSpeedcam()
		{
			lock (actualSpeedcams) {
				if (actualSpeedcams.Any()) {
					var closest = actualSpeedcams.First();
					return new SpeedcamDistance() {
						Distance = closest.Distance,
						Speedcam = new SpeedcamApp {
							SpeedcamId = closest.Speedcam.SpeedcamId,
							AddressInfo = closest.Speedcam.AddressInfo,
							Type = closest.Speedcam.Type,
							AddressResolved = closest.Speedcam.AddressResolved
						}
					};
				}
				return null;
			}
		}

		/// <summary>
		/// Returns -1 when there is no list and 0 when the list is empty.
		/// </summary>
		public int GetActualSpeedcamsCount()
		{
			lock (actualSpeedcams) {
				if (actualSpeedcams != null) {
					return actualSpeedcams.Count;
				}
				return -1;
			}
		}

		/// <summary>
		/// Iterator: the lock is taken when enumeration starts and held until it ends, so callers
		/// should materialise the result quickly. Each item is a copy holding only the listed
		/// fields.
		/// </summary>
		public IEnumerable<SpeedcamDistance> GetActualSpeedcams()
		{
			lock (actualSpeedcams) {
				if (actualSpeedcams != null) {
					foreach (var speedcam in actualSpeedcams) {
						yield return new SpeedcamDistance {
								Speedcam = new SpeedcamApp {
									SpeedcamId = speedcam.Speedcam.SpeedcamId,
									AddressInfo = speedcam.Speedcam.AddressInfo,
									Latitude = speedcam.Speedcam.Latitude,
									Longitude = speedcam.Speedcam.Longitude,
									Type = speedcam.Speedcam.Type,
									AddressResolved = speedcam.Speedcam.AddressResolved,
									IsOffline = speedcam.Speedcam.IsOffline
								},
								Distance = speedcam.Distance,
								BearingDiff = speedcam.BearingDiff
						};
					}
				}
			}
		}

		/// <summary>
		/// Negative ids mark personal cameras. They are never sent to the server, and action 2
		/// removes the personal camera at that position. Other ratings are sent when online.
		/// Without a connection, or when the call throws, the rating is queued for the
		/// network-regained flush.
		/// </summary>
		public async void SpeedcamRate(SpeedcamAppRate rate)
		{
			if (rate.Speedcam.SpeedcamId < 0) {
				if (rate.Action == 2) {
					speedcamManager.RemovePersonalSpeedcam(rate.Speedcam.Latitude, rate.Speedcam.Longitude);
				}
				return;
			}

			if (networkService.HasInternetAccess() == false) {
				cachedSpeedcamRates.Add(new CometSpeedcamRating {
					Rating = rate,
					ReportedAt = DateTime.UtcNow
				});
				return;
			}

			try {
				var speedcamClient = new SpeedcamsApiHttpClient(deviceInfoService.DeviceUserAgent, false);
				var result = await speedcamClient.RateSpeedcamAsync(deviceInfoService.DeviceID, rate);
				if (OnSpeedcamRateComplete != null) {
					OnSpeedcamRateComplete(result);
				}
			} catch (Exception ex) {
				loggingService.Error(LogResourceHelper.GetMessage("mod_8397"), ex);
				cachedSpeedcamRates.Add(new CometSpeedcamRating {
					Rating = rate,
					ReportedAt = DateTime.UtcNow
				});
			}
		}

		public bool WarningsEnabled {
			get {
				return userSettingsManager.WarningsEnabled;
			}
		}

		public bool GpsEnabled {
			get {
				return geolocationService.HasGpsEnabled();
			}
		}

		/// <summary>
		/// True when there is no fix, the accuracy is negative or above the configured limit, or
		/// the last GPS status was not Available.
		/// </summary>
		public bool GPSInaccurate {
			get {
				return (currentLocation == null || currentLocation.Accuracy > configService.AccurancyLimit ||
						currentLocation.Accuracy < 0 || gpsStatus != GpsStatusEnum.Available);
			}
		}

		public bool DrivingSpeedReached {
			get {
				if (lastDrivingSpeedReached.HasValue) {
					var validUntil = ((DateTime)lastDrivingSpeedReached).AddMinutes(30);
					return validUntil > DateTime.UtcNow;
				}
				return false;
			}
		}

		/// <summary>
		/// Checks are made in order: warnings, GPS enabled, accuracy, driving. The first that fails
		/// reports its reason and stops the report. Each outcome is reported through
		/// OnReportingComplete; queued reports are reported as Ok.
		/// </summary>
		public async void ReportTrap(SpeedcamTypeEnum type, bool mySide)
		{
			if (WarningsEnabled == false) {
				if (OnReportingComplete != null) {
					OnReportingComplete(ReportingResult.AbortedWarningsDisabled);
				}
				return;
			}

			if (GpsEnabled == false) {
				if (OnReportingComplete != null) {
					OnReportingComplete(ReportingResult.AbortedGPSDisabled);
				}
				return;
			}

			if (GPSInaccurate) {
				if (OnReportingComplete != null) {
					OnReportingComplete(ReportingResult.AbortedGPSInaccurate);
				}
				return;
			}

			if (DrivingSpeedReached == false) {
				if (OnReportingComplete != null) {
					OnReportingComplete(ReportingResult.AbortedNotDriving);
					return;
				}
				return;
			}

			var report = new SpeedcamAppReport();
			report.Type = (int)type;
			report.DeviceId = deviceInfoService.DeviceID;
			report.Accuracy = Convert.ToInt16(currentLocation.Accuracy);
			report.Latitude = GeoUtils.ToCyradexCoordinate(currentLocation.Lat);
			report.Longitude = GeoUtils.ToCyradexCoordinate(currentLocation.Lon);

			if (currentLocation.HasBearing) {
				report.Angle = currentLocation.Bearing;
				// A trap on the other side is reported facing the opposite way. Example: bearing
				// 270 gives (270 + 180) % 360 = 90.
				if (mySide == false) {
					report.Angle = (short)((report.Angle + 180) % 360);
				}
			}

			// Speed cameras, red-light cameras and police positions are also stored locally as
			// personal cameras before any network call, so they exist even if sending fails.
			if (type == SpeedcamTypeEnum.SpeedCamera || type == SpeedcamTypeEnum.RedLightCamera || type == SpeedcamTypeEnum.CopsPlace) {
				speedcamManager.AddPersonalSpeedcam(type,  report.Latitude, report.Longitude);
			}

			if (networkService.HasInternetAccess() == false) {
				cachedSpeedcamReports.Add(new CometSpeedcamReport {
						Report = report,
						ReportedAt = DateTime.UtcNow
				});
				if (OnReportingComplete != null) {
					OnReportingComplete(ReportingResult.Ok);
				}
				return;
			}

			report.Country = await geocoderService.GetCountryCodeForLocation(currentLocation.Lat, currentLocation.Lon);
			var speedcamClient = new SpeedcamsApiHttpClient(deviceInfoService.DeviceUserAgent, false);
			var response = await ReportTrapOnline(speedcamClient, report);
			// SavedToNextExport means the send threw. The report is queued for the next flush, and
			// the user still sees Ok.
			if (response == ReportingResult.SavedToNextExport) {
				cachedSpeedcamReports.Add(new CometSpeedcamReport {
						Report = report,
						ReportedAt = DateTime.UtcNow
				});
				if (OnReportingComplete != null) {
					OnReportingComplete(ReportingResult.Ok);
				}
			} else {
				if (OnReportingComplete != null) {
					OnReportingComplete(response);
				}
			}
		}

		/// <summary>
		/// Maps the server result to a reporting result; any unrecognised code becomes ServerError.
		/// An exception becomes SavedToNextExport, which callers treat as "keep queued".
		/// </summary>
		private async Task<ReportingResult> ReportTrapOnline(SpeedcamsApiHttpClient speedcamClient, SpeedcamAppReport report)
		{
			try {
				var result = await speedcamClient.ReportSpeedcamAsync(report);
				if (result == ResultCode.Ok) {
					return ReportingResult.Ok;
				} else if (result == ResultCode.SpeedcamIsAlreadyReported) {
					return ReportingResult.AlreadyReported;
				} else if (result == ResultCode.ExportInProgress) {
					return ReportingResult.ExportInProgress;
				}
				return ReportingResult.ServerError;
			} catch (Exception ex) {
				loggingService.Error(LogResourceHelper.GetMessage("mod_8475"), ex);
				return ReportingResult.SavedToNextExport;
			}
		}

		/// <summary>
		/// Walks the queue from the end so RemoveAt does not shift entries still to be visited.
		/// Each report's Age is set to its seconds in the queue before sending. Anything older than
		/// 1800 seconds is dropped unsent. Every other outcome except SavedToNextExport removes the
		/// entry, server errors included.
		/// </summary>
		private async Task LogToCloudAndRemoveFromReportingList()
		{
			await semaphoreSlim.WaitAsync().ConfigureAwait(false);
			try {
				var speedcamClient = new SpeedcamsApiHttpClient(deviceInfoService.DeviceUserAgent, false);
				for (var i = cachedSpeedcamReports.Count - 1; i >= 0; i--) {
					var cachedReport = cachedSpeedcamReports.ElementAt(i);
					cachedReport.Report.Age = Convert.ToInt32((DateTime.UtcNow - cachedReport.ReportedAt).TotalSeconds);
					//discard items from cache older than 30 minutes
					if (cachedReport.Report.Age > 30 * 60 /*1800*/) {
						cachedSpeedcamReports.RemoveAt(i);
						continue;
					}
					var result = await ReportTrapOnline(speedcamClient, cachedReport.Report);
					if (result != ReportingResult.SavedToNextExport) {
						cachedSpeedcamReports.RemoveAt(i);
					}
				}
			} finally {
				semaphoreSlim.Release();
			}
		}

		private async Task LogRateToCloudAndRemoveFromReportingList()
		{
			await semaphoreSlim.WaitAsync().ConfigureAwait(false);
			try {
				var speedcamClient = new SpeedcamsApiHttpClient(deviceInfoService.DeviceUserAgent, false);
				for (var i = cachedSpeedcamRates.Count - 1; i >= 0; i--) {
					var cachedReport = cachedSpeedcamRates.ElementAt(i);
					bool result;
					try {
						result = await speedcamClient.RateSpeedcamAsync(deviceInfoService.DeviceID, cachedReport.Rating);
					} catch (Exception) {
						result = false;
					}
					// Failed ratings, a call that throws included, stay queued with no age limit.
					if (result) {
						//removed from cashed list only when correctly reported  by API
						cachedSpeedcamRates.RemoveAt(i);
					}
				}
			} finally {
				semaphoreSlim.Release();
			}
		}

		/// <summary>
		/// Shape of one warning comet: a core circle radius, the forward reach, and the skirt angle
		/// in radians with its length.
		/// </summary>
		public class CometParams {
			public double CoreRadius;
			public double Longitude;
			public double SkirtAngle;
			public double SkirtLongitude;
		}

		internal enum ZoneTypes {
			Near = 0,
			Medium = 1,
			Far = 2,
			Out = 3
		}

		/// <summary>
		/// Builds four comets from the band's parameters. Near, medium and far all share core1 as
		/// core radius, with reaches sec1, sec2, sec3. Their skirts come from core2, core3 and
		/// outRadius respectively. The out comet doubles the core and takes the near skirt angle
		/// with the far skirt length.
		/// </summary>
		internal class WarningAreaDefinition {
			public readonly CometParams[] CometParams;

			public WarningAreaDefinition(float core1, float sec1, float core2, float sec2, float core3, float sec3,
				float outRadius)
			{
				double skirtAngle;
				double skirtLongitude;

				GetSkirtParams(core1, sec1, core2, out skirtAngle, out skirtLongitude);

				CometParams near = new CometParams {
					CoreRadius = core1,
					Longitude = sec1,
					SkirtAngle = skirtAngle,
					SkirtLongitude = skirtLongitude
				};

				GetSkirtParams(core1, sec2, core3, out skirtAngle, out skirtLongitude);

				CometParams medium = new CometParams {
					CoreRadius = core1,
					Longitude = sec2,
					SkirtAngle = skirtAngle,
					SkirtLongitude = skirtLongitude
				};


				GetSkirtParams(core1, sec3, outRadius, out skirtAngle, out skirtLongitude);
				CometParams far = new CometParams {
					CoreRadius = core1,
					Longitude = sec3,
					SkirtAngle = skirtAngle,
					SkirtLongitude = skirtLongitude
				};


				CometParams outArea = new CometParams {
					//to be symetric
					CoreRadius = 2 * core1,
					Longitude = sec3,
					SkirtAngle = near.SkirtAngle,
					SkirtLongitude = far.SkirtLongitude
				};

				CometParams = new[] {
					near, medium, far, outArea
				};
			}

			public double GetCoreRadius()
			{
				return CometParams[(int)ZoneTypes.Near].CoreRadius;
			}

			public CometParams GetComet(ZoneTypes zoneType)
			{
				return CometParams[(int)zoneType];
			}

			/// <summary>
			/// Example for Close near (radius 50, distance 200, comet 150): sinh(0.75) is about
			/// 0.822. cos(0.822) × 200 is about 136.1. The skirt diff is 100, and tanh(100 / 136.1)
			/// gives a skirt angle of about 0.626 rad. The skirt length is 100 / sin(0.626), about
			/// 170.7.
			/// </summary>
			private void GetSkirtParams(double radius, double distance, double comet, out double skirtAngle,
				out double skirtLongitude)
			{
				var tmpAngleTan = Math.Sinh(comet / distance);

				var tmpLongitude = Math.Cos(tmpAngleTan) * distance;

				var skirtDiff = comet - radius;

				skirtAngle = Math.Tanh(skirtDiff / tmpLongitude);

				skirtLongitude = skirtDiff / Math.Sin(skirtAngle);
			}
		}

		/// <summary>
		/// Holds the comet geometry for the latest fix. CalculateAreas must run before IsInArea,
		/// IsInOutArea or the comet properties are used, because those read the stored definition
		/// and fix.
		/// </summary>
		public class WarningArea {
			private WarningAreaDefinition areaDefinition;
			private Model.GpsLocation gpsLocation;

			public GeoPosition Location;
			public GeoPosition LeftSkirtPos;
			public GeoPosition RightSkirtPos;

			public GeoPosition LeftOutSkirtPos;
			public GeoPosition RightOutSkirtPos;

			public float Bearing {
				get {
					return gpsLocation.Bearing;
				}
			}

			public double CoreRadius {
				get { return areaDefinition.GetCoreRadius(); }
			}

			public CometParams NearComet {
				get { return areaDefinition.GetComet(ZoneTypes.Near); }
			}
			public CometParams MediumComet {
				get { return areaDefinition.GetComet(ZoneTypes.Medium); }
			}
			public CometParams FarComet {
				get { return areaDefinition.GetComet(ZoneTypes.Far); }
			}
			public CometParams OutComet {
				get { return areaDefinition.GetComet(ZoneTypes.Out); }
			}

			internal void CalculateAreas(Model.GpsLocation location, WarningAreaDefinition warningArea)
			{
				if (location == null) {
					return;
				}
				if (gpsLocation != null) {
					//if heading older if speed is lower than 4kmh use previous
					if (!location.HasBearing || location.Speed < 1.2d) {
						// This writes into the caller's fix object, so the inherited bearing is
						// also seen by CheckSpeedcamWarnings through that same object.
						location.HasBearing = gpsLocation.HasBearing;
						location.Bearing = gpsLocation.Bearing;
					}
				}

				gpsLocation = location;
				areaDefinition = warningArea;
				var currentBearingInRadians = GeoUtils.Radians(location.Bearing);

				var sin1 = Math.Sin(currentBearingInRadians);
				var cos1 = Math.Cos(currentBearingInRadians);

				var pLat = GeoUtils.GetMetersPerDegreeLat(location.Lat);
				var pLon = GeoUtils.GetMetersPerDegreeLon(location.Lat);

				// The offsets put the side points one core radius to the left and right of the
				// heading. Example: bearing 0 gives sin 0 = 0, so latDiff is 0 and lonDiff is core
				// / metres per degree. The left point is then west and the right point east.
				var latDiff = GeoUtils.ToCyradexCoordinate((sin1 * warningArea.GetCoreRadius()) / pLat);
				var lonDiff = GeoUtils.ToCyradexCoordinate((cos1 * warningArea.GetCoreRadius()) / pLon);

				Location = new GeoPosition(GeoUtils.ToCyradexCoordinate(location.Lat), GeoUtils.ToCyradexCoordinate(location.Lon));

				LeftSkirtPos = new GeoPosition(Location.Latitude + latDiff, Location.Longitude - lonDiff);
				RightSkirtPos = new GeoPosition(Location.Latitude - latDiff, Location.Longitude + lonDiff);

				// Out-area side points sit at twice the core offset, matching the out comet's
				// doubled core radius.
				LeftOutSkirtPos = new GeoPosition(Location.Latitude + latDiff * 2, Location.Longitude - lonDiff * 2);
				RightOutSkirtPos = new GeoPosition(Location.Latitude - latDiff * 2, Location.Longitude + lonDiff * 2);
			}

			/// <summary>
			/// Picks the comet by distance: up to the near reach uses near, up to the medium reach
			/// uses medium, and anything further uses far.
			/// </summary>
			public CometParams GetComet(double distance)
			{
				if (distance <= NearComet.Longitude) {
					return NearComet;
				}
				if (distance <= MediumComet.Longitude) {
					return MediumComet;
				}
				return FarComet;
			}

			/// <summary>
			/// Same wedge test as IsInArea, but from the wider side points and with the out comet's
			/// skirt angle.
			/// </summary>
			public bool IsInOutArea(GeoPosition toPos, double distance)
			{
				var bearingLeftTo = LeftOutSkirtPos.BearingTo(toPos);
				var skirtBearingLeft = Bearing - GeoUtils.Degrees(OutComet.SkirtAngle);

				var diffLeft = bearingLeftTo - skirtBearingLeft;
				if (Math.Abs(diffLeft) > 180) {
					diffLeft += (diffLeft < 0) ? 360 : -360;
				}
				if (diffLeft < 0 || diffLeft > 90 + GeoUtils.Degrees(OutComet.SkirtAngle)) {
					return false;
				}

				var bearingRightTo = RightOutSkirtPos.BearingTo(toPos);
				var skirtBearingRight = Bearing + GeoUtils.Degrees(OutComet.SkirtAngle);

				var diffRight = bearingRightTo - skirtBearingRight;
				if (Math.Abs(diffRight) > 180) {
					diffRight += (diffRight < 0) ? 360 : -360;
				}
				if (diffRight > 0 || diffRight < -(90 + GeoUtils.Degrees(OutComet.SkirtAngle))) {
					return false;
				}
				return true;
			}

			/// <summary>
			/// The target must lie inside two wedges. One opens from the left side point, starting
			/// at the heading turned left by the skirt angle and spanning 90 degrees plus that
			/// angle. The other mirrors it from the right side point. Both bearing differences are
			/// wrapped into -180..180 first.
			/// </summary>
			public bool IsInArea(GeoPosition toPos, double distance)
			{
				var comet = GetComet(distance);

				var bearingLeftTo = LeftSkirtPos.BearingTo(toPos);
				var skirtBearingLeft = Bearing - GeoUtils.Degrees(comet.SkirtAngle);

				// inside if between 0 and 90 (cone size)
				var diffLeft = bearingLeftTo - skirtBearingLeft;
				if (Math.Abs(diffLeft) > 180) {
					diffLeft += (diffLeft < 0) ? 360 : -360;
				}
				if (diffLeft < 0 || diffLeft > 90 + GeoUtils.Degrees(comet.SkirtAngle)) {
					return false;
				}

				var bearingRightTo = RightSkirtPos.BearingTo(toPos);
				var skirtBearingRight = Bearing + GeoUtils.Degrees(comet.SkirtAngle);

				var diffRight = bearingRightTo - skirtBearingRight;
				if (Math.Abs(diffRight) > 180) {
					diffRight += (diffRight < 0) ? 360 : -360;
				}
				if (diffRight > 0 || diffRight < -(90 + GeoUtils.Degrees(comet.SkirtAngle))) {
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Queued trap report with the UTC time it was queued; the flush uses that time to set Age
		/// and drop stale reports.
		/// </summary>
		private class CometSpeedcamReport {
			private SpeedcamAppReport report;
			private DateTime reportedAt;

			public SpeedcamAppReport Report {
				get {
					return report;
				}
				set {
					report = value;
				}
			}

			public DateTime ReportedAt {
				get {
					return reportedAt;
				}
				set {
					reportedAt = value;
				}
			}
		}

		/// <summary>
		/// Queued rating with the UTC time it was queued.
		/// </summary>
		private class CometSpeedcamRating {
			private SpeedcamAppRate rating;
			private DateTime reportedAt;

			public SpeedcamAppRate Rating {
				get {
					return rating;
				}
				set {
					rating = value;
				}
			}

			public DateTime ReportedAt {
				set {
					reportedAt = value;
				}
			}
		}

		/// <summary>
		/// Marks a download as running, records the query centre for later distance calculations,
		/// and starts a merged lookup over the square around it. The merge result is handled in
		/// SpeedcamsMergedCompleted on the continuation.
		/// </summary>
		private void DownloadSpeedcamsAndWarning(SpeedcamsQuery query)
		{
			if (actualisationWorking) {
				loggingService.Info(LogResourceHelper.GetMessage("mod_1480"));
				return;
			}

			try {
				query.Radius = speedcamDownloadRadius;
				actualisationWorking = true;
				lastAskedLocation = new GpsLocation {
					Lat = GeoUtils.FromCyradexCoordinate(query.Latitude),
					Lon = GeoUtils.FromCyradexCoordinate(query.Longitude)
				};

				var radiusSquare = GeoUtils.GetSquareByRadius(query.Latitude, query.Longitude, query.Radius);
				speedcamManager.GetSpeedcamsMerged(radiusSquare).ContinueWith(SpeedcamsMergedCompleted);
			} catch (Exception ex) {
				loggingService.Error(LogResourceHelper.GetMessage("mod_8531"), ex);
				actualisationWorking = false;
			}
		}

		/// <summary>
		/// On success, cameras are merged first, which clears the running flag and stamps the
		/// download time, and zones are merged after that.
		/// </summary>
		private void SpeedcamsMergedCompleted(Task<SpeedcamsAndZones> task)
		{
			if (task.Status == TaskStatus.RanToCompletion && task.Result != null) {
				SpeedcamsDownloaded(task.Result.Speedcams);
				UpdateLocalZoneList(task.Result.Zones);
			} else {
				// A failed or empty merge frees the next download.
				actualisationWorking = false;
			}
		}

		private void SpeedcamsDownloaded(IList<SpeedcamApp> speedcams)
		{
			UpdateLocalSpeedcamList(speedcams);
			actualisationWorking = false;
			lastOnlineDownloaded = DateTime.Now;
		}

		/// <summary>
		/// Drops held cameras beyond the download radius, and expired cameras that are not offline.
		/// Offline cameras within the radius are always kept. New cameras not already held by id
		/// are added nearest first, up to the cap, with any cached address. Address lookups start
		/// without being awaited.
		/// </summary>
		private void UpdateLocalSpeedcamList(IList<SpeedcamApp> newSpeedcams)
		{
			lock (actualSpeedcams) {
				var now = DateTime.UtcNow;
				actualSpeedcams.RemoveAll((x) => {
					var isFar = x.Distance > speedcamDownloadRadius;
					if (isFar) {
						return true;
					}
					if (x.Speedcam.IsOffline) {
						return false;
					}
					if (x.Speedcam.Expiration != null) {
						return x.Speedcam.Expiration < now;
					}
					return false;
				});

				var newFilteredSpeedcams = newSpeedcams.Where(x => !actualSpeedcams.Any(y => y.Speedcam.SpeedcamId == x.SpeedcamId))
						.Select(x => new SpeedcamDistance {
							Speedcam = x,
							Distance = GeoUtils.DistanceBetweenPlaces(lastAskedLocation.Lon, lastAskedLocation.Lat, GeoUtils.FromCyradexCoordinate(x.Longitude), GeoUtils.FromCyradexCoordinate(x.Latitude))}
					)
					.OrderBy(x=>x.Distance)
					.Take(maxSpeedcamCount).ToList();

				foreach (var speedcamDistance in newFilteredSpeedcams) {
					if (cachedAddressList.ContainsKey(speedcamDistance.Speedcam.GeoId)) {
						speedcamDistance.Speedcam.AddressInfo = cachedAddressList[speedcamDistance.Speedcam.GeoId];
						speedcamDistance.Speedcam.AddressResolved = true;
					}
					actualSpeedcams.Add(speedcamDistance);
				}
				actualSpeedcams.Sort((x, y) => x.Distance.CompareTo(y.Distance));
			}

			if (networkService.HasInternetAccess()) {
				DownloadSpeedcamAddressInfos();
			}
		}

		/// <summary>
		/// Zones are only added here, skipping ids already held; none are removed or refreshed.
		/// </summary>
		private void UpdateLocalZoneList(IList<DangerZone> newZones)
		{
			lock (actualZones) {
				actualZones.AddRange(newZones.Where(x=>actualZones.Any(y => y.Id == x.Id) == false).ToList());
			}
		}

		/// <summary>
		/// Same locking rule as GetActualSpeedcams; each zone is returned as a field-by-field copy.
		/// </summary>
		public IEnumerable<DangerZone> GetActualZones()
		{
			lock (actualZones) {
				if (actualZones != null) {
					foreach (var zone in actualZones) {
						yield return new DangerZone {
							Id = zone.Id,
							Type = zone.Type,
							IsOffline = zone.IsOffline,
							SpeedLimit = zone.SpeedLimit,
							LatitudeMin = zone.LatitudeMin,
							LongitudeMin = zone.LongitudeMin,
							LatitudeMax = zone.LatitudeMax,
							LongitudeMax = zone.LongitudeMax,
							TimeToLive = zone.TimeToLive,
							Expiration = zone.Expiration,
							Distance = zone.Distance,
							BearingDiff = zone.BearingDiff
						};
					}
				}
			}
		}

		/// <summary>
		/// Takes a snapshot with ToList so the list lock is released before geocoding. It asks for
		/// an address for each camera still unresolved or blank; results arrive through the
		/// reverse-geocode event.
		/// </summary>
		private Task DownloadSpeedcamAddressInfos()
		{
			// Download address info
			return Task.Run(() => {
				var speedcamsWithoutAddress = GetActualSpeedcams().ToList().Where(x => x.Speedcam.AddressResolved == false || string.IsNullOrEmpty(x.Speedcam.AddressInfo));
				foreach (var speedcamDistance in speedcamsWithoutAddress) {
					geocoderService.GetAddressInfoForLocation(speedcamDistance.Speedcam.SpeedcamId,
						GeoUtils.FromCyradexCoordinate(speedcamDistance.Speedcam.Latitude),
						GeoUtils.FromCyradexCoordinate(speedcamDistance.Speedcam.Longitude));
				}
			});
		}
	}
}

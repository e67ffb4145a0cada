/*
 * Keeps an in-memory index of speed-limit squares for an area fetched from a remote API around a
 * position, and stores each square's data file in local file storage. GetSquaresAsync decides
 * whether the loaded area covers the requested one and, if not, runs FetchSpeedlimitsAsync. A
 * successful fetch replaces the index, saves the response as JSON in user settings for
 * GetCachedSquaresAsync, and starts a background loop that downloads squares not yet on disk one
 * at a time. The loadedArea and squares fields are read and written under syncRoot, and all
 * downloads share one static semaphore.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using A;
using Contracts;
using Model;
using Newtonsoft.Json;

namespace CommonServices
{
	class SpeedlimitSquareService
	{
		private readonly IFileStorage fileStorage;

		private readonly IDeviceInfoService deviceInfoService;

		private readonly ILoggingService loggingService;

		private readonly IConfigurationService configurationService;

		private readonly INetworkService networkService;

		private readonly IUserSettingsManager userSettingsManager;

		/// <summary>
		/// The value 1000 is only a fallback; the constructor overwrites it from configuration. It
		/// is the margin GetSquaresAsync adds to a covered area to decide whether to start a fetch
		/// early.
		/// </summary>
		private int squareGrow = 1000;

		private readonly Uri baseUri = new Uri(TH.F(1673));

		private readonly object syncRoot = new object();

		private GeoSquare loadedArea;

		private IDictionary<string, SpeedlimitSquare> squares = new Dictionary<string, SpeedlimitSquare>();

		/// <summary>
		/// Static, so one flag is shared by every instance. While it is set, FetchSpeedlimitsAsync
		/// returns at once and GetSquaresAsync polls until it clears.
		/// </summary>
		private static bool isFetching = false;

		/// <summary>
		/// Initial count 1, so only one square downloads at a time across all instances.
		/// </summary>
		private static SemaphoreSlim downloadSemaphore = new SemaphoreSlim(1);

		private static CancellationTokenSource downloadCancellation;

		public SpeedlimitSquareService(IFileStorage fileStorage, IDeviceInfoService deviceInfoService, ILoggingService loggingService, IConfigurationService configurationService, INetworkService networkService, IUserSettingsManager userSettingsManager)
		{
			this.configurationService = configurationService;
			this.fileStorage = fileStorage;
			this.deviceInfoService = deviceInfoService;
			this.loggingService = loggingService;
			this.networkService = networkService;
			this.userSettingsManager = userSettingsManager;
			this.squareGrow = configurationService.SpeedlimitSquareGrow;
		}

		public string GetRemoteFileName(SpeedlimitSquare square)
		{
			return string.Format(TH.F(1639), square.CountryCode, square.VersionCode, square.Id.ToString(TH.F(1670))).ToLower();
		}

		/// <summary>
		/// Squares are spread over subdirectories named by the first two characters of the
		/// lowercased formatted Id. For example, an Id that formats as "ab12" lands in
		/// CountryCode/VersionCode/ab. The formatted Id must be at least two characters long.
		/// </summary>
		public string GetLocalDirectory(SpeedlimitSquare square)
		{
			string text = square.Id.ToString(TH.F(1670)).ToLower();
			return Path.Combine(new string[]
			{
				square.CountryCode,
				square.VersionCode,
				text.Substring(0, 2)
			});
		}

		public string GetLocalFilePath(SpeedlimitSquare square)
		{
			string text = square.Id.ToString(TH.F(1670)).ToLower();
			return Path.Combine(new string[]
			{
				square.CountryCode,
				square.VersionCode,
				text.Substring(0, 2),
				text
			});
		}

		public bool IsDownloaded(SpeedlimitSquare square)
		{
			return this.fileStorage.FileExists(this.GetLocalFilePath(square));
		}

		/// <summary>
		/// IsDownloaded is checked again after the semaphore is entered, so two callers asking for
		/// the same square download it only once. Any failure is logged and swallowed, and the
		/// method still completes normally.
		/// </summary>
		private async Task DownloadAsync(SpeedlimitSquare square)
		{
			await downloadSemaphore.WaitAsync().ConfigureAwait(false);
			try
			{
				if (!this.IsDownloaded(square))
				{
					HttpClient client = new HttpClient();
					try
					{
						try
						{
							Stream stream = await client.GetStreamAsync(this.baseUri + this.GetRemoteFileName(square));
							string text = this.GetLocalDirectory(square);
							if (!this.fileStorage.DirectoryExists(text))
							{
								// The directory must exist before WriteAsync creates the file
								// inside it.
								this.fileStorage.CreateDirectory(text);
							}

							await this.fileStorage.WriteAsync(this.GetLocalFilePath(square), stream);
						}
						catch
						{
							this.loggingService.Error(TH.F(8465), null);
						}
					}
					finally
					{
						if (client != null)
						{
							((IDisposable)client).Dispose();
						}
					}
				}
			}
			finally
			{
				downloadSemaphore.Release();
			}
		}

		/// <summary>
		/// DownloadAsync only logs its errors, so Read runs whether or not the file now exists.
		/// </summary>
		public async Task<Stream> OpenSquareAsync(SpeedlimitSquare square)
		{
			await this.DownloadAsync(square);
			return this.fileStorage.Read(this.GetLocalFilePath(square));
		}

		public void DeleteSquare(SpeedlimitSquare square)
		{
			if (!this.IsDownloaded(square))
			{
				return;
			}
			this.fileStorage.DeleteFile(this.GetLocalFilePath(square));
		}

		/// <summary>
		/// Returns without doing anything while another fetch is running. A running background
		/// download is cancelled before the request goes out.
		/// </summary>
		private async Task FetchSpeedlimitsAsync(int latitude, int longitude)
		{
			if (isFetching)
			{
				return;
			}
			isFetching = true;
			SpeedlimitQuery query = new SpeedlimitQuery
			{
				DeviceId = deviceInfoService.DeviceID,
				Latitude = latitude,
				Longitude = longitude
			};
			if (downloadCancellation != null)
			{
				downloadCancellation.Cancel();
			}
			SpeedcamsApiHttpClient client = new SpeedcamsApiHttpClient(deviceInfoService.DeviceUserAgent, false);
			try
			{
				SpeedlimitResponse response = await client.GetSpeedlimits(query);
				bool flag = false;
				try
				{
					Monitor.Enter(syncRoot, ref flag);
					// On a non-Ok result the loaded area and index are cleared, so every later
					// coverage check fails and the next GetSquaresAsync fetches again.
					if (response.result != ResultCode.Ok)
					{
						loggingService.Error(TH.F(8546) + response.result, null);
						loadedArea = null;
						squares.Clear();
					}
					else
					{
						// The loaded area is a square around the queried position, grown by the
						// radius the server returned. Squares are keyed by the same formatted Id
						// used for file names, and ToDictionary throws on a duplicate Id, which
						// sends control to the catch block.
						loadedArea = new GeoSquare(new GeoPosition(latitude, longitude));
						loadedArea.GrowBy(response.data.Radius);
						squares = response.data.Speedlimits.Select(desc => desc.ToSquare()).ToDictionary(square => square.Id.ToString(TH.F(1670)));
						foreach (SpeedlimitSquare square in squares.Values)
						{
							// A country folder that lacks the current version's subfolder holds
							// only files from another version, so it is deleted with everything in
							// it.
							if (fileStorage.DirectoryExists(square.CountryCode) && !fileStorage.DirectoryExists(Path.Combine(new string[]
							{
								square.CountryCode,
								square.VersionCode
							})))
							{
								fileStorage.DeleteDirectory(square.CountryCode, true);
							}
						}
						// Stored so that GetCachedSquaresAsync can rebuild the index without a
						// network call.
						userSettingsManager.GeometrySyncData = JsonConvert.SerializeObject(response.data);
					}
				}
				finally
				{
					if (flag)
					{
						Monitor.Exit(syncRoot);
					}
				}
				// Cleared before the background download starts, because that loop exits as soon
				// as it sees isFetching set.
				isFetching = false;
				StartBackgroundDownload();
			}
			catch (Exception ex)
			{
				loggingService.Error(TH.F(8633), ex);
				bool obj = false;
				try
				{
					Monitor.Enter(syncRoot, ref obj);
					loadedArea = null;
					squares.Clear();
				}
				finally
				{
					if (obj)
					{
						Monitor.Exit(syncRoot);
					}
				}
				isFetching = false;
			}
			finally
			{
				if (client != null)
				{
					((IDisposable)client).Dispose();
				}
			}
		}

		private bool IsFullyCovered(GeoSquare area)
		{
			bool flag = false;
			bool result;
			try
			{
				Monitor.Enter(syncRoot, ref flag);
				result = (loadedArea != null && loadedArea.IncludesAllOf(area));
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(syncRoot);
				}
			}
			return result;
		}

		private bool IsIntersecting(GeoSquare area)
		{
			bool flag = false;
			bool result;
			try
			{
				Monitor.Enter(syncRoot, ref flag);
				result = (loadedArea != null && loadedArea.Intersects(area));
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(syncRoot);
				}
			}
			return result;
		}

		public GeoSquare GetLoadedArea()
		{
			bool flag = false;
			GeoSquare result;
			try
			{
				Monitor.Enter(syncRoot, ref flag);
				// Returns a copy, so callers cannot change the area the coverage checks use.
				result = (loadedArea == null) ? null : new GeoSquare(loadedArea);
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(syncRoot);
				}
			}
			return result;
		}

		/// <summary>
		/// Three cases. If the area is not covered, the method waits for any running fetch, checks
		/// again, and awaits its own fetch only if still needed. If the area is covered but the
		/// area grown by squareGrow is not, a fetch starts without being awaited, so the current
		/// squares are returned at once. Otherwise the current index is used as it is.
		/// </summary>
		public async Task<IList<SpeedlimitSquare>> GetSquaresAsync(GeoSquare area)
		{
			GeoPosition center = area.GetCenter();
			if (!this.IsFullyCovered(area))
			{
				while (isFetching)
				{
					await Task.Delay(200);
				}
				// A fetch that finished during the wait may already cover the area.
				if (!this.IsFullyCovered(area))
				{
					await this.FetchSpeedlimitsAsync(center.Latitude, center.Longitude);
				}
			}
			else
			{
				GeoSquare grownArea = new GeoSquare(area);
				grownArea.GrowBy(this.squareGrow);
				if (!this.IsFullyCovered(grownArea))
				{
					this.FetchSpeedlimitsAsync(center.Latitude, center.Longitude);
				}
			}
			List<SpeedlimitSquare> list = new List<SpeedlimitSquare>();
			bool flag = false;
			try
			{
				Monitor.Enter(syncRoot, ref flag);
				// A square is returned when its bounds intersect the requested area, even if it
				// only overlaps the area's edge.
				foreach (KeyValuePair<string, SpeedlimitSquare> current in squares)
				{
					GeoSquare squareArea = new GeoSquare();
					squareArea.LatitudeFrom = current.Value.LatitudeFrom;
					squareArea.LatitudeTo = current.Value.LatitudeTo;
					squareArea.LongitudeFrom = current.Value.LongitudeFrom;
					squareArea.LongitudeTo = current.Value.LongitudeTo;
					GeoSquare geoSquare = squareArea;
					if (geoSquare.Intersects(area))
					{
						list.Add(current.Value);
					}
				}
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(syncRoot);
				}
			}
			return list;
		}

		/// <summary>
		/// Never contacts the server or starts downloads. When nothing is loaded, the index and
		/// loaded area are rebuilt from the JSON saved by the last successful fetch. An empty saved
		/// string yields an empty list.
		/// </summary>
		public async Task<IList<SpeedlimitSquare>> GetCachedSquaresAsync(GeoSquare area)
		{
			List<SpeedlimitSquare> result = new List<SpeedlimitSquare>();
			if (loadedArea == null)
			{
				if (string.IsNullOrEmpty(userSettingsManager.GeometrySyncData))
				{
					return result;
				}
				SpeedlimitResponseData syncData = JsonConvert.DeserializeObject<SpeedlimitResponseData>(userSettingsManager.GeometrySyncData);
				bool flag = false;
				try
				{
					Monitor.Enter(syncRoot, ref flag);
					this.loadedArea = new GeoSquare(new GeoPosition(syncData.Latitude, syncData.Longitude));
					loadedArea.GrowBy(syncData.Radius);
					squares = syncData.Speedlimits.Select(desc => desc.ToSquare()).ToDictionary(square => square.Id.ToString(TH.F(1670)));
					if (!this.squares.Any<KeyValuePair<string, SpeedlimitSquare>>())
					{
						// Returning inside the try still runs the finally block, so the lock is
						// released. The rebuilt loaded area stays set.
						return result;
					}
				}
				finally
				{
					if (flag)
					{
						Monitor.Exit(syncRoot);
					}
				}
			}
			if (!IsIntersecting(area))
			{
				return result;
			}
			bool flag2 = false;
			try
			{
				Monitor.Enter(syncRoot, ref flag2);
				foreach (KeyValuePair<string, SpeedlimitSquare> keyValuePair in this.squares)
				{
					GeoSquare squareArea = new GeoSquare();
					squareArea.LatitudeFrom = keyValuePair.Value.LatitudeFrom;
					squareArea.LatitudeTo = keyValuePair.Value.LatitudeTo;
					squareArea.LongitudeFrom = keyValuePair.Value.LongitudeFrom;
					squareArea.LongitudeTo = keyValuePair.Value.LongitudeTo;
					GeoSquare geoSquare = squareArea;
					if (geoSquare.Intersects(area))
					{
						result.Add(keyValuePair.Value);
					}
				}
			}
			finally
			{
				if (flag2)
				{
					Monitor.Exit(syncRoot);
				}
			}
			return result;
		}

		private void StartBackgroundDownload()
		{
			if (this.networkService == null)
			{
				return;
			}
			// Each run gets its own source in the shared field, which StopBackgroundDownload and
			// FetchSpeedlimitsAsync cancel.
			CancellationTokenSource cts = new CancellationTokenSource();
			downloadCancellation = cts;
			Task task = Task.Run(new Func<Task>(this.DownloadMissingSquaresAsync));
			// Clears the shared source once the download task ends, unless a newer one has replaced
			// it, so StopBackgroundDownload then has nothing to cancel.
			task.ContinueWith(_ => Interlocked.CompareExchange(ref downloadCancellation, null, cts));
		}

		public void StopBackgroundDownload()
		{
			if (downloadCancellation != null)
			{
				downloadCancellation.Cancel();
			}
		}

		/// <summary>
		/// First waits 30 seconds, or stops if cancelled during that time. Each round then waits
		/// 500 ms, or 10 s while offline, and picks the first index entry with no local file. That
		/// entry is downloaded outside the lock, so readers are not blocked. The loop ends when
		/// cancelled, when a fetch is running, or when every square is on disk.
		/// </summary>
		private async Task DownloadMissingSquaresAsync()
		{
			CancellationToken token = downloadCancellation.Token;
			if (token.WaitHandle.WaitOne(30000))
			{
				return;
			}
			int milliseconds = 500;
			while (true)
			{
				// The token is read from the shared field each round, so the wait reacts to
				// cancellation of the current source.
				CancellationToken token2 = downloadCancellation.Token;
				if (token2.WaitHandle.WaitOne(milliseconds))
				{
					return;
				}
				if (!networkService.HasInternetAccess())
				{
					milliseconds = 10000;
					continue;
				}
				milliseconds = 500;
				if (downloadCancellation.IsCancellationRequested || isFetching)
				{
					return;
				}
				SpeedlimitSquare speedlimitSquare = null;
				bool flag = false;
				try
				{
					Monitor.Enter(syncRoot, ref flag);
					foreach (KeyValuePair<string, SpeedlimitSquare> current in squares)
					{
						if (!this.IsDownloaded(current.Value))
						{
							speedlimitSquare = current.Value;
							break;
						}
					}
				}
				finally
				{
					if (flag)
					{
						Monitor.Exit(syncRoot);
					}
				}
				if (speedlimitSquare == null)
				{
					return;
				}
				await this.DownloadAsync(speedlimitSquare);
			}
		}
	}
}

/*
 * Records dashcam video in short rolling segments through the Android Camera and MediaRecorder,
 * keeps the newest loop files, moves them to a save folder on request or when a crash is reported,
 * and takes still snapshots. GetCameraInstance opens and configures the camera. StartRecording
 * checks free space and calls StartRecord, which builds a recorder, writes to a timestamped file
 * in LoopPath and starts GPS metadata. A timer then calls StartNewSegment to stop the current
 * segment and start the next. A preview surface holder must be set before a segment can start;
 * until then start requests are deferred through resumeRecord. Three semaphores guard the camera
 * object, recorder start and stop, and segment switches against snapshots.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.Hardware;
using System.Threading;
using System.Timers;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Media;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Contracts;
using Java.IO;
using JavaObject = Java.Lang.Object;
using Model;
using Newtonsoft.Json;
using SpeedcamApp.AndroidComponents;
using File = System.IO.File;

namespace AndroidServices
{
	public class AndroidVideoRecorder : JavaObject, Camera.IPictureCallback, Camera.IShutterCallback, MediaRecorder.IOnErrorListener
	{
		public event BlackboxStatusChange OnBlackboxStatusChange;

		/// <summary>
		/// Segment names without path or extension, oldest first; the yyyyMMdd_HHmmss timestamps
		/// sort chronologically as plain strings, so index 0 is always the next one to delete.
		/// </summary>
		private readonly List<string> loopSegments = new List<string>();
		/// <summary>
		/// When true, DeleteOldSegments trims the loop folder to five segments; when false, loop
		/// files accumulate.
		/// </summary>
		private bool deleteOldLoopSegments = true;

		private readonly AndroidFileStorage fileStorage;
		private readonly Context context;
		private UserSettingsManager userSettings;

		private System.Timers.Timer loopTimer;
		/// <summary>
		/// Name of the segment that was still being written when Save ran; PostSaveSegment moves it
		/// once StopRecord has closed it.
		/// </summary>
		private string postsaveSegmentName;
		/// <summary>
		/// Full path of the segment the recorder is writing now, used by StopRecord to close or
		/// discard it.
		/// </summary>
		private string segmentName;

		private MediaRecorder videoRecorder;

		private int cameraId;
		private Camera cameraInstance;
		private CamcorderProfile cameraProfile;
		/// <summary>
		/// Set after TakePicture fails during recording; later snapshots during recording are
		/// refused at once instead of being tried again.
		/// </summary>
		private bool videoSnapshotNotSupported;
		private ISurfaceHolder previewSurfaceHolder;
		private SurfaceOrientation previewSurfaceOrientation;
		/// <summary>
		/// True when the display reports rotation 0 or 180 while the screen is actually wider than
		/// tall, which happens on devices whose natural orientation is landscape;
		/// GetOrientationHint then uses its alternate table.
		/// </summary>
		private bool invRotationHint;
		private VideoMetadata metaData;
		private readonly object metadataLock = new object();

		private volatile bool isTakingPhoto;
		/// <summary>
		/// True only while a MediaRecorder is actively writing a segment, whereas IsRecording
		/// covers the whole session across segment switches.
		/// </summary>
		private bool recording;
		/// <summary>
		/// Start request that arrived with no preview surface; SetPreviewSurfaceHolder honours it
		/// once a holder is supplied.
		/// </summary>
		private bool resumeRecord;
		private bool paused;
		public bool autoStartDisabled;
		/// <summary>
		/// Serialises StartRecord, StopRecord, UpdatePreviewOrientation and the camera call in
		/// TakeSnapshot so recorder state is not changed halfway through a start or stop.
		/// </summary>
		private readonly SemaphoreSlim recorderSemaphore = new SemaphoreSlim(1);
		/// <summary>
		/// Held by StartNewSegment for a whole segment switch, and by a snapshot from TakeSnapshot
		/// until OnPictureTaken releases it, so the two never overlap.
		/// </summary>
		private readonly SemaphoreSlim snapshotSemaphore = new SemaphoreSlim(1);

		public string LoopPath { get; private set; }
		public string SavePath { get; private set; }
		public string CloudPath { get; private set; }

		public bool CameraError { get; private set; }
		/// <summary>
		/// Static, so all recorder instances share it; it serialises opening and releasing the
		/// camera object.
		/// </summary>
		private static SemaphoreSlim cameraInitSemaphore = new SemaphoreSlim(1);

		public bool IsRecording { get; private set; }

		public bool Paused => paused;

		private readonly AndroidGeoLocationService locationService;
		private GpsLocation lastLocation;
		/// <summary>
		/// Guards against overlapping timer ticks, because StartNewSegment runs on timer threads
		/// and may take longer than one interval.
		/// </summary>
		private volatile bool newSegmentStart;

		public async Task SetPaused(bool val)
		{
			// While a session is active, unpausing restarts the segment through RestartRecord
			// before the flag changes. While no session is active, unpausing starts a new session
			// and clears the flag only if it started; pausing releases the recorder.
			if (IsRecording)
			{
				if (paused && !val)
				{
					await RestartRecord();
				}

				paused = val;
			}
			else
			{
				if (paused)
				{
					if (!val && await StartRecording())
						paused = false;
				}
				else if(val)
				{
					await ReleaseVideoRecorder();
				}
			}
		}

		/// <summary>
		/// Ringer mode saved by DisableSound so that EnableSound can put it back after a segment
		/// switch.
		/// </summary>
		private Android.Media.RingerMode oldRingerMode = Android.Media.RingerMode.Normal;

		public AndroidVideoRecorder(Context context, AndroidFileStorage storage, AndroidGeoLocationService locationService, UserSettingsManager userSettings, AndroidCrashDetector crashDetector, IInfoService infoService)
		{
			this.userSettings = userSettings;
			this.locationService = locationService;

			fileStorage = storage;
			// The paths must exist before the loop folder is scanned below.
			InitFolders();
			if (Directory.Exists(LoopPath))
			{
				var di = new DirectoryInfo(LoopPath);
                var files = di.GetFileSystemInfos("*.mp4", SearchOption.TopDirectoryOnly);
				// Rebuilds the segment list from .mp4 files left over from earlier runs; sorting
				// keeps the oldest first so DeleteOldSegments trims them in order.
				loopSegments = files.Where(file => !file.Attributes.HasFlag(FileAttributes.Directory)).Select(file => Path.GetFileNameWithoutExtension(file.FullName)).ToList();
				loopSegments.Sort();
			}

			DeleteOldSegments();

			// Not awaited: MoveOldFiles waits ten seconds and then runs while the constructor
			// returns.
			MoveOldFiles(storage);

			this.context = context;

			locationService.OnGpsLocationChanged += LocationServiceOnOnGpsLocationChanged;
			locationService.OnGpsStatusChanged += LocationServiceOnOnGpsStatusChanged;

			crashDetector.OnCrashDetected += CrashDetectorOnOnCrashDetected;
			infoService.OnDriveDetected += InfoServiceOnOnDriveDetected;
		}

		public void InitFolders()
		{
			string rootPath;
			// With a custom folder, the three subfolders go directly under it; otherwise they go
			// under RootPath/Dashcam. Without storage and without a custom folder, the method
			// returns early and leaves the paths as they were.
			if (userSettings.BlackBox_UseCustomFolder)
			{
				rootPath = userSettings.BlackBox_CustomFolder;
			}
			else
			{
				if (fileStorage == null)
					return;
				rootPath = Path.Combine(fileStorage.RootPath, "Dashcam");
			}

			LoopPath = Path.Combine(rootPath, "Temp");
			if (!Directory.Exists(LoopPath))
			{
				Directory.CreateDirectory(LoopPath);
			}

			SavePath = Path.Combine(rootPath, "Saved");
			if (!Directory.Exists(SavePath))
			{
				Directory.CreateDirectory(SavePath);
			}

			CloudPath = Path.Combine(rootPath, "Cloud");
			if (!Directory.Exists(CloudPath))
			{
				Directory.CreateDirectory(CloudPath);
			}
		}

		public async Task Destroy()
		{
			// Order matters: the segment is stopped and finalised first, the timer is removed so
			// no new segment can start, and then the recorder and camera are released.
			await StopRecord();

			IsRecording = false;
			paused = false;

			ReleaseLoopTimer();

			await ReleaseVideoRecorder();
			await ReleaseCamera();
		}

		private string GetLoopFileName()
		{
			// One-second resolution, so two segments started within the same second get the same
			// path and the same list entry twice.
			var df = new Java.Text.SimpleDateFormat("yyyyMMdd_HHmmss");
			string date = df.Format(new Java.Util.Date());
			// The name is listed before recording starts, so DeleteOldSegments after StartRecord
			// already counts the segment being written.
			loopSegments.Add(date);
			return Path.Combine(LoopPath, date + ".mp4");
		}

		public bool DeleteOldLoopSegments
		{
			get { return deleteOldLoopSegments; }
			set
			{
				deleteOldLoopSegments = value;
				DeleteOldSegments();
			}
		}

		private void DeleteOldSegments()
		{
			if (!deleteOldLoopSegments)
				return;

			// Example: with seven names listed, the two oldest .mp4 files and their .dat files are
			// deleted, leaving five. A missing file is simply skipped, but its name is still
			// removed.
			while (loopSegments.Count > 5)
			{
				var filePath = Path.Combine(LoopPath, loopSegments.First() + ".mp4");
				if (File.Exists(filePath))
					File.Delete(filePath);
				var metadataPath = GetMetadataFileName(filePath);
				if (File.Exists(metadataPath))
					File.Delete(metadataPath);
				loopSegments.RemoveAt(0);
			}
		}
		
		/// <summary>
		/// Returns the first back-facing camera; if none is found, falls back to camera 0.
		/// </summary>
		private int GetCameraId()
		{
			var camInfo = new Camera.CameraInfo();
			var cameraCount = Camera.NumberOfCameras;
			for (int i = 0; i < cameraCount; i++)
			{
				Camera.GetCameraInfo(i, camInfo);
				if (camInfo.Facing == CameraFacing.Back)
				{
					return i;
				}
			}

			return 0;
		}

		public async Task<Camera> GetCameraInstance()
		{
			await cameraInitSemaphore.WaitAsync().ConfigureAwait(false);
			
			try
			{
				// Returns the cached camera, so configuration runs only on the first open after a
				// release.
				if (cameraInstance != null)
					return cameraInstance;

				if (Camera.NumberOfCameras == 0)
					return null;

				Camera.Parameters p;

				try
				{
					cameraId = GetCameraId();
					// Camera.Open runs on the thread pool so the awaiting caller is not blocked
					// while the device opens.
					cameraInstance = await Task.Run(() => Camera.Open(cameraId));

					if (cameraInstance == null)
					{
						CameraError = true;
						OnBlackboxStatusChange?.Invoke(BlackboxMessage.CameraError);
						return null;
					}

					SetCameraDisplayOrientation(GetSurfaceOrientation());

					p = cameraInstance.GetParameters();
					p.SetRecordingHint(true);

					var fm = p.SupportedFocusModes.ToList();
					string focusMode = null;
					// Prefers infinity focus, then fixed, then auto; if none is supported the
					// default focus mode stays.
					if (fm.Exists(x => x == Camera.Parameters.FocusModeInfinity))
						focusMode = Camera.Parameters.FocusModeInfinity;
					else if (fm.Exists(x => x == Camera.Parameters.FocusModeFixed))
						focusMode = Camera.Parameters.FocusModeFixed;
					else if (fm.Exists(x => x == Camera.Parameters.FocusModeAuto))
						focusMode = Camera.Parameters.FocusModeAuto;
					
					if (focusMode != null)
						p.FocusMode = focusMode;

					cameraProfile = null;
					// The stored quality is tried first. If it is unsupported, 480p, CIF and QCIF
					// are tried in that order and the one found is written back to the settings;
					// Low is used as a last resort without being saved.
					if (CamcorderProfile.HasProfile(cameraId, (CamcorderQuality) userSettings.BlackBox_VideoQuality))
					{
						cameraProfile = CamcorderProfile.Get((CamcorderQuality) userSettings.BlackBox_VideoQuality);
					}
					else
					{
						if (CamcorderProfile.HasProfile(CamcorderQuality.Q480p))
						{
							cameraProfile = CamcorderProfile.Get(CamcorderQuality.Q480p);
							userSettings.BlackBox_VideoQuality = (int) CamcorderQuality.Q480p;
						}
						else if (CamcorderProfile.HasProfile(CamcorderQuality.Cif))
						{
							cameraProfile = CamcorderProfile.Get(CamcorderQuality.Cif);
							userSettings.BlackBox_VideoQuality = (int) CamcorderQuality.Cif;
						}
						else if (CamcorderProfile.HasProfile(CamcorderQuality.Qcif))
						{
							cameraProfile = CamcorderProfile.Get(CamcorderQuality.Qcif);
							userSettings.BlackBox_VideoQuality = (int) CamcorderQuality.Qcif;
						}
						else if (CamcorderProfile.HasProfile(CamcorderQuality.Low))
							cameraProfile = CamcorderProfile.Get(CamcorderQuality.Low);
					}

					if (cameraProfile != null)
					{
						cameraProfile.FileFormat = OutputFormat.Mpeg4;

						var fpsList = cameraInstance.GetParameters().SupportedPreviewFpsRange;
						if (fpsList != null)
							foreach (var fps in fpsList)
							{
								// Preview fps ranges are scaled by 1000, so a fixed 15000–15000
								// range means the camera supports a steady 15 fps and the profile
								// is lowered to that rate.
								if (fps.Count() == 2 && fps[0] == 15000 && fps[1] == 15000)
									cameraProfile.VideoFrameRate = 15;
							}
						var previewSizes = cameraInstance.GetParameters().SupportedPreviewSizes.ToList();
						// The comparer arguments are swapped, so the sizes end up in descending
						// order of area and larger sizes are tried first.
						previewSizes.Sort((b, a) => (a.Width * a.Height).CompareTo(b.Width * b.Height));
						
						var portrait = false;
						// Example: a 1280x720 profile gives a ratio of about 1.778 in landscape;
						// in portrait (rotation 90 or 270) both this ratio and each candidate are
						// taken as height over width.
						var ratio = (float)cameraProfile.VideoFrameWidth / (float)cameraProfile.VideoFrameHeight;
						if (previewSurfaceOrientation == SurfaceOrientation.Rotation90 || previewSurfaceOrientation == SurfaceOrientation.Rotation270)
						{
							portrait = true;
							ratio = (float)cameraProfile.VideoFrameHeight / (float)cameraProfile.VideoFrameWidth;
						}

						var bestDifference = float.MaxValue;
						Camera.Size selected = null;
						foreach (var size in previewSizes)
						{
							var curRatio = portrait ? (float) size.Height/(float) size.Width : (float) size.Width/(float) size.Height;
							// Only a strictly smaller difference replaces the choice, so among
							// equally good sizes the largest, which comes first, is kept. With
							// 1280x720, a 1920x1080 preview gives difference 0 and no later size
							// can beat it.
							if (Math.Abs(curRatio - ratio) < bestDifference)
							{
								selected = size;
								if (bestDifference == 0)
									break;
								bestDifference = Math.Abs(curRatio - ratio);
							}
						}
						
						if (selected != null)
						{
							p.SetPreviewSize(selected.Width, selected.Height);
						}
					}

					cameraInstance.SetParameters(p);

					// Snapshot size is set here too, so parsing errors in the stored resolution
					// end in the catch below.
					SetSnapshotResolution();
				}
				catch (Exception)
				{
					// Any failure while opening or configuring releases the half-opened camera so
					// the next call starts over from scratch.
					CameraError = true;
					try { cameraInstance?.Release(); } catch { }
					cameraInstance = null;
					OnBlackboxStatusChange?.Invoke(BlackboxMessage.CameraError);
					return null;
				}
			}
			finally
			{
				cameraInitSemaphore.Release();
			}

			CameraError = cameraInstance == null;

			return cameraInstance;
		}

		private async Task ReleaseCamera()
		{
			await cameraInitSemaphore.WaitAsync().ConfigureAwait(false);

			try
			{
				if (cameraInstance != null)
				{
					// StopPreview and Release run off the calling thread; the semaphore stops
					// GetCameraInstance from handing out the instance while it is being torn down.
					await Task.Run(() =>
					{
						cameraInstance.StopPreview();
						cameraInstance.Release();
						cameraInstance = null;
					});
				}
			}
			finally
			{
				cameraInitSemaphore.Release();
			}
		}

		private SurfaceOrientation GetSurfaceOrientation()
		{
			invRotationHint = false;

			// The rotation is read from the default display; without a window manager or display,
			// rotation 0 is assumed.
			var windowManager = context.GetSystemService("window").JavaCast<IWindowManager>();
			if (windowManager == null || windowManager.DefaultDisplay == null)
				return SurfaceOrientation.Rotation0;

			var screen = new Android.Graphics.Rect();
			windowManager.DefaultDisplay.GetRectSize(screen);
			bool portrait = screen.Height() > screen.Width();

			bool displayPortrait = windowManager.DefaultDisplay.Rotation == SurfaceOrientation.Rotation0 ||
			                       windowManager.DefaultDisplay.Rotation == SurfaceOrientation.Rotation180;
			// Example: a landscape-natural tablet at Rotation0 has a wider than tall screen, so
			// portrait is false, displayPortrait is true and the hint is inverted.
			invRotationHint = displayPortrait != portrait;

			return windowManager.DefaultDisplay.Rotation;
		}

		private void SetCameraDisplayOrientation(SurfaceOrientation rotation)
		{
			// Stored before the null check, so GetOrientationHint and preview-size selection use
			// the latest rotation even if no camera is open.
			previewSurfaceOrientation = rotation;

			try
			{
				if (cameraInstance == null)
					return;

				var info = new Camera.CameraInfo();
				Camera.GetCameraInfo(cameraId, info);
				int degrees = 0;
				switch (rotation)
				{
					case SurfaceOrientation.Rotation0:
						degrees = 0;
						break;
					case SurfaceOrientation.Rotation90:
						degrees = 90;
						break;
					case SurfaceOrientation.Rotation180:
						degrees = 180;
						break;
					case SurfaceOrientation.Rotation270:
						degrees = 270;
						break;
				}

				int result;
				if (info.Facing == CameraFacing.Front)
				{
					// Example: a front sensor at 270 with the display at 0 gives 270, and the
					// mirror step turns it into 90.
					result = (info.Orientation + degrees) % 360;
					result = (360 - result) % 360; // compensate the mirror
				}
				else
				{ // back-facing
					// Example: a back sensor mounted at 90 with the display at Rotation90 gives
					// (90 - 90 + 360) % 360 = 0.
					result = (info.Orientation - degrees + 360) % 360;
				}

				cameraInstance.SetDisplayOrientation(result);

				var pars = cameraInstance.GetParameters();
				// The same rotation is written into the parameters so JPEG snapshots come out in
				// the displayed orientation.
				pars.SetRotation(result);
				cameraInstance.SetParameters(pars);
			}
			catch
			{
			}
		}

		protected async void StartNewSegment(object sender, ElapsedEventArgs e)
		{
			if (newSegmentStart)
				return;

			newSegmentStart = true;
			await snapshotSemaphore.WaitAsync().ConfigureAwait(false);
			try
			{
				// The ringer is muted so the system sounds of stopping and starting the recorder
				// are not played; failure to mute does not block the switch.
				try { await DisableSound(); } catch { }
				try
				{
					await StopRecord();
					if (paused || !IsRecording)
					{
						ReleaseLoopTimer();
						await ReleaseVideoRecorder();
					}
					else
					{
						// The interval is reloaded on each tick, so a changed loop duration
						// applies from the next segment. Example: a 5-minute loop gives
						// 5*60*1000/5 = 60000 ms per segment.
						loopTimer.Interval = userSettings.BlackBox_LoopDuration*60*1000/5;

						// Only one segment's worth of space is needed here, unlike the full-loop
						// check in StartRecording.
						if (IsFreeSpace(true))
						{
							await StartRecord();
						}
						else
						{
							ReleaseLoopTimer();
							IsRecording = false;
							if (OnBlackboxStatusChange != null)
							{
								OnBlackboxStatusChange(BlackboxMessage.RecordingStoped);
								OnBlackboxStatusChange(BlackboxMessage.FullDisk);
							}
						}
					}
					// Not awaited; the ringer mode comes back a second later, after the recorder
					// start has settled.
					EnableSound(1000);
				}
				catch
				{
					EnableSound();
					if (cameraInstance != null && OnBlackboxStatusChange != null)
					{
						OnBlackboxStatusChange(BlackboxMessage.RecordingError);
					}
				}
			}
			finally
			{
				newSegmentStart = false;
				snapshotSemaphore.Release();
			}
		}

		private async Task<bool> InitRecorder()
		{
			try
			{
				// A recorder is built only when none exists; StopRecord releases it after each
				// segment, so every new segment gets a new one.
				if (videoRecorder == null)
				{
					var cam = await GetCameraInstance();
					if (cam == null)
						return false;
					videoRecorder = new MediaRecorder();

					// The camera must be unlocked before MediaRecorder can take it over;
					// ReleaseVideoRecorder reconnects it afterwards.
					cam.StopPreview();
					cam.Unlock();

					videoRecorder.SetCamera(cam);
					// MediaRecorder needs the sources set before the output format, and the format
					// before the encoders and sizes, so these calls must stay in this order.
					if (userSettings.BlackBox_RecordAudio)
					{
						videoRecorder.SetAudioSource(AudioSource.Camcorder);
					}

					videoRecorder.SetVideoSource(VideoSource.Camera);

					if (cameraProfile != null)
					{
						videoRecorder.SetOutputFormat(cameraProfile.FileFormat);
						videoRecorder.SetVideoEncoder(cameraProfile.VideoCodec);
						videoRecorder.SetVideoEncodingBitRate(cameraProfile.VideoBitRate);
						videoRecorder.SetVideoSize(cameraProfile.VideoFrameWidth, cameraProfile.VideoFrameHeight);
						videoRecorder.SetVideoFrameRate(cameraProfile.VideoFrameRate);

						if (userSettings.BlackBox_RecordAudio)
						{
							videoRecorder.SetAudioEncoder(cameraProfile.AudioCodec);
							videoRecorder.SetAudioChannels(cameraProfile.AudioChannels);
							videoRecorder.SetAudioSamplingRate(cameraProfile.AudioSampleRate);
							videoRecorder.SetAudioEncodingBitRate(cameraProfile.AudioBitRate);
						}
					}
					else
					{
						// Used only when no profile was found: MPEG-4 with H.264 at 640x480 and 15
						// fps.
						videoRecorder.SetOutputFormat(OutputFormat.Mpeg4);
						videoRecorder.SetVideoEncoder(VideoEncoder.H264);
						videoRecorder.SetVideoSize(640, 480);
						videoRecorder.SetVideoFrameRate(15);
						if (userSettings.BlackBox_RecordAudio)
						{
							videoRecorder.SetAudioEncoder(AudioEncoder.Default);
						}
					}

					// A ceiling of one full loop duration; the timer normally ends each segment
					// after a fifth of that.
					videoRecorder.SetMaxDuration(userSettings.BlackBox_LoopDuration*60*1000);
					videoRecorder.SetOrientationHint(GetOrientationHint());
					videoRecorder.SetOnErrorListener(this);
				}
				
				return true;
			}
			catch
			{
				// A half-built recorder is torn down and the camera reopened so the next attempt
				// starts from a clean state.
				if (videoRecorder != null)
				{
					videoRecorder.Reset();
					videoRecorder.Release();
					videoRecorder = null;
				}
				ResetCamera();
				return false;
			}
		}

		private int GetOrientationHint()
		{
			// Alternate table for landscape-natural devices: 90 and 270 are swapped and no
			// 90-degree offset is added.
			if (invRotationHint)
			{
				switch (previewSurfaceOrientation)
				{
					case SurfaceOrientation.Rotation0:
						return 0;
					case SurfaceOrientation.Rotation90:
						return 270;
					case SurfaceOrientation.Rotation180:
						return 180;
					case SurfaceOrientation.Rotation270:
						return 90;
					default:
						return 0;
				}
			}
			
			// Default table for portrait-natural devices, where the back sensor is offset by 90
			// degrees: Rotation0 records with hint 90.
			switch (previewSurfaceOrientation)
			{
				case SurfaceOrientation.Rotation0:
					return 90;
				case SurfaceOrientation.Rotation90:
					return 0;
				case SurfaceOrientation.Rotation180:
					return 270;
				case SurfaceOrientation.Rotation270:
					return 180;
			}

			return 0;
		}

		private async Task ResetCamera()
		{
			// Releases and reopens the camera, which also reapplies focus, profile and preview
			// size, then restarts the preview if a surface is available.
			await ReleaseCamera();

			var cam = await GetCameraInstance();
			if (cam != null && previewSurfaceHolder != null)
			{
				cam.StopPreview();
				cam.Reconnect();
				cam.SetPreviewDisplay(previewSurfaceHolder);
				cam.StartPreview();
			}
		}

		private async Task ReleaseVideoRecorder()
		{
			if (videoRecorder != null)
			{
				videoRecorder.Reset();
				videoRecorder.Release();
				videoRecorder.Dispose();
				videoRecorder = null;

				// Reconnect takes the camera lock back after InitRecorder unlocked it for
				// MediaRecorder.
				var cam = await GetCameraInstance();
				if (cam != null)
					cam.Reconnect();
			}
		}

		public async Task<bool> StartRecording()
		{
			if (IsRecording)
				return true;

			// Set before the free-space check so a second call during startup returns early; it is
			// cleared again on each failure path.
			IsRecording = true;

			// Example: at 720p with a 5-minute loop, 60,000,000 * 5 * 1.1 = 330,000,000 bytes must
			// be free.
			if (!IsFreeSpace(false))
			{
				IsRecording = false;
				if (OnBlackboxStatusChange != null)
				{
					OnBlackboxStatusChange(BlackboxMessage.RecordingStoped);
					OnBlackboxStatusChange(BlackboxMessage.FullDisk);
				}

				return false;
			}
			
			var started = await StartRecord();
			if (!started)
			{
				if (cameraInstance != null && OnBlackboxStatusChange != null)
				{
					OnBlackboxStatusChange(BlackboxMessage.RecordingError);
				}
				IsRecording = false;
				return false;
			}

			// The segment timer is created only after the first segment has actually started.
			InitLoopTimer();
			if (OnBlackboxStatusChange != null)
				OnBlackboxStatusChange(BlackboxMessage.RecordingStarted);

			return true;
		}

		private async Task<bool> StartRecord()
		{
			// Checked before taking the semaphore, so a call while a segment runs returns at once.
			if (recording)
				return true;

			await recorderSemaphore.WaitAsync().ConfigureAwait(false);

			try
			{
				if (previewSurfaceHolder == null)
					return false;

				var isInit = await InitRecorder();
				if (isInit == false)
					return false;

				try
				{
					// Tags the MP4 with the last valid GPS fix, if any.
					if (lastLocation != null && lastLocation.IsValid())
						videoRecorder.SetLocation((float) lastLocation.Lat, (float) lastLocation.Lon);

					segmentName = GetLoopFileName();
					videoRecorder.SetOutputFile(segmentName);

					videoRecorder.SetPreviewDisplay(previewSurfaceHolder.Surface);

					videoRecorder.Prepare();
					videoRecorder.Start();
					recording = true;

					CreateMetaData();
				}
				catch
				{
					// Not awaited: the recorder is released first and the camera reset after that,
					// in the background.
					ReleaseVideoRecorder().ContinueWith(error => { ResetCamera(); });
					return false;
				}
			}
			finally
			{
				recorderSemaphore.Release();
			}

			// Runs outside the semaphore, after the new name was listed, so at most five segments
			// remain including the one being written.
			DeleteOldSegments();

			return true;
		}

		public async Task StopRecording(bool disableAutostart = true)
		{
			// Returns when recording is not active.
			if (!IsRecording)
				return;

			// Blocks drive-detection auto-start until the flag is cleared elsewhere.
			if (disableAutostart)
				autoStartDisabled = true;

			await StopRecord();

			ReleaseLoopTimer();

			IsRecording = false;
			if (OnBlackboxStatusChange != null)
				OnBlackboxStatusChange(BlackboxMessage.RecordingStoped);
		}

		private async Task StopRecord()
		{
			await recorderSemaphore.WaitAsync().ConfigureAwait(false);

			// Without an active segment the semaphore is released here, since the finally below is
			// never reached.
			if (videoRecorder == null || !recording)
			{
				recorderSemaphore.Release();
				return;
			}

			var recorderError = false;
			try
			{
				// MediaRecorder.Stop throws when nothing valid was recorded, for example when Stop
				// comes right after Start; such a segment is discarded below.
				videoRecorder.Stop();
			}
			catch
			{
				recorderError = true;
			}

			try
			{
				if (!recorderError)
				{
					// Writes the JSON metadata before PostSaveSegment, so a segment flagged by
					// Save is moved together with its .dat file.
					CloseMetadata(segmentName);
					PostSaveSegment();
					DeleteOldSegments();
				}
				else
				{
					// The broken segment and its metadata are dropped from disk and from the list
					// so they are never saved or counted.
					metaData = null;
					postsaveSegmentName = null;

					if (File.Exists(segmentName))
						File.Delete(segmentName);
					var metadataFile = GetMetadataFileName(segmentName);
					if (File.Exists(metadataFile))
						File.Delete(metadataFile);

					loopSegments.Remove(Path.GetFileNameWithoutExtension(segmentName));
				}
				
				await ReleaseVideoRecorder();
			}
			finally
			{
				recording = false;
				recorderSemaphore.Release();
			}
		}

		private void InitLoopTimer()
		{
			if (this.loopTimer != null)
				return;

			this.loopTimer = new System.Timers.Timer();
			// System.Timers.Timer repeats by default and raises Elapsed on a thread-pool thread,
			// so StartNewSegment runs off the UI thread.
			this.loopTimer.Interval = userSettings.BlackBox_LoopDuration*60*1000/5;
			this.loopTimer.Elapsed += StartNewSegment;
			this.loopTimer.Start();
		}

		private void ReleaseLoopTimer()
		{
			if (this.loopTimer == null)
				return;

			this.loopTimer.Dispose();
			this.loopTimer = null;
		}

		protected async Task<bool> RestartRecord()
		{
			await StopRecord();
			// Cleared so StartRecording does not return early; without a surface the restart is
			// deferred to SetPreviewSurfaceHolder.
			IsRecording = false;

			if (previewSurfaceHolder == null)
			{
				resumeRecord = true;
				return false;
			}

			return await StartRecording();
		}

		private async Task EnableSound(int delay = 0)
		{
			// Skipped when DisableSound found vibrate mode, since it left the ringer unchanged in
			// that case.
			if (oldRingerMode == RingerMode.Vibrate)
				return;

			if (delay > 0)
				await Task.Delay(delay);
			
			var audioManager = (AudioManager) Android.App.Application.Context.GetSystemService(Context.AudioService);
			audioManager.RingerMode = oldRingerMode;
			if ((int) Build.VERSION.SdkInt >= 21)
			{
				audioManager.RingerMode = oldRingerMode;
			}
		}

		private void EnableShutterSound()
		{
			if (cameraInstance == null)
				return;

			// Shutter sound control exists only from API 17.
			if ((int) Build.VERSION.SdkInt < 17)
				return;

			cameraInstance.EnableShutterSound(true);
		}

		private async Task DisableSound()
		{
			var audioManager = (AudioManager) Android.App.Application.Context.GetSystemService(Context.AudioService);
			// The current mode is saved first so EnableSound can restore it; vibrate mode is left
			// as it is.
			oldRingerMode = audioManager.RingerMode;

			if (oldRingerMode == RingerMode.Vibrate)
				return;

			audioManager.RingerMode = RingerMode.Silent;
			if ((int) Build.VERSION.SdkInt >= 21)
			{
				//bez pauzy sa pocas nahravania zmuti aj audio zaznam
				await Task.Delay(500);
				audioManager.RingerMode = RingerMode.Silent;
			}
		}

		private void DisableShutterSound()
		{
			if (cameraInstance == null)
				return;

			if ((int) Build.VERSION.SdkInt < 17)
				return;

			cameraInstance.EnableShutterSound(false);
		}

		public void Save()
		{
			// Copies and clears the list so the saved segments are no longer candidates for
			// DeleteOldSegments.
			var saveList = new List<string>();
			saveList.AddRange(loopSegments);
			loopSegments.Clear();

			// The newest segment is still being written, so it is held back and moved by
			// PostSaveSegment after StopRecord closes it. Example: with A, B, C and recording
			// active, A and B move now and C moves when its segment ends.
			if (saveList.Count > 0 && IsRecording)
			{
				postsaveSegmentName = saveList.Last();
				saveList.RemoveAt(saveList.Count-1);
			}

			if (OnBlackboxStatusChange != null)
			{
				if (!string.IsNullOrEmpty(postsaveSegmentName) || saveList.Count > 0)
					OnBlackboxStatusChange(BlackboxMessage.VideoSaved);
			}
			SaveSegments(saveList);
		}

		private void SaveSegments(List<string> saveList)
		{
			if (saveList.Count == 0)
				return;
			// Files are moved on the thread pool; not awaited, so Save returns at once.
			Task.Run(() =>
			{
				foreach (var fileName in saveList)
				{
					SaveVideo(fileName);
				}
			});
		}

		private void PostSaveSegment()
		{
			if (string.IsNullOrEmpty(postsaveSegmentName))
				return;
			SaveVideo(postsaveSegmentName);
			postsaveSegmentName = null;
		}

		private void SaveVideo(string fileName)
		{
			string filePath = Path.Combine(LoopPath, fileName + ".mp4");
			string metadataPath = GetMetadataFileName(filePath);
			string destPath = Path.Combine(SavePath, fileName + ".mp4");
			int ord = 1;
			// Avoids overwriting: if X.mp4 exists the target becomes X(1).mp4, then X(2).mp4, and
			// so on.
			while (File.Exists(destPath))
			{
				destPath = Path.Combine(SavePath, fileName + String.Format("({0})", ord++) + ".mp4");
			}

			if (File.Exists(filePath))
				File.Move(filePath, destPath);

			// Derived from the final video path, so the .dat file takes the same numbered suffix
			// as its video.
			var destMetadataPath = GetMetadataFileName(destPath);
			if (File.Exists(metadataPath))
				File.Move(metadataPath, destMetadataPath);
		}

		private void LocationServiceOnOnGpsLocationChanged(GpsLocation location)
		{
			// Always stored so the next segment can be tagged; appended to metadata only while a
			// session is active.
			lastLocation = location;

			if (!IsRecording)
				return;

			lock (metadataLock)
			{
				metaData?.Locations.Add(new VideoLocation(lastLocation));
			}
		}

		private void InfoServiceOnOnDriveDetected(bool drive)
		{
			if (!drive)
				return;

			// Auto-start only fires when enabled in settings and not blocked by a manual stop.
			// StartRecording is not awaited; with no preview surface the start is deferred.
			if (!IsRecording && userSettings.BlackBox_AutoStart && !autoStartDisabled)
			{
				if (previewSurfaceHolder != null)
				{
					StartRecording();
				}
				else
				{
					resumeRecord = true;
				}
			}
		}

		private void LocationServiceOnOnGpsStatusChanged(GpsStatusEnum status)
		{
			// A fix is taken only when GPS becomes available; otherwise the stored location is
			// cleared to null and that null is still recorded.
			lastLocation = status == GpsStatusEnum.Available ? locationService.GetLastKnownLocation() : null;

			if (!IsRecording)
				return;

			lock (metadataLock)
			{
				if (metaData == null)
					return;

				metaData.Locations.Add(new VideoLocation(lastLocation));
			}
		}

		public static string GetVideoFileName(string segmentFileName)
		{
			return Path.ChangeExtension(segmentFileName, ".mp4");
		}

		public static string GetMetadataFileName(string segmentFileName)
		{
			return Path.ChangeExtension(segmentFileName, ".dat");
		}

		public static string GetThumbnailFileName(string segmentFileName)
		{
			return Path.ChangeExtension(segmentFileName, ".jpg");
		}

		private void CreateMetaData()
		{
			lock (metadataLock)
			{
				metaData = new VideoMetadata();

				metaData.Locations = new List<VideoLocation>();
				metaData.BeginTime = DateTimeOffset.Now;

				// Stores the same hint the recorder received so playback can rotate the video the
				// same way.
				metaData.VideoRotation = (short)GetOrientationHint();

				// Opening entry from the last known location, which may be null.
				metaData.Locations.Add(new VideoLocation(lastLocation));
			}
		}

		private void CloseMetadata(string videoFileName)
		{
			lock (metadataLock)
			{
				if (metaData == null)
					return;

				metaData.EndTime = DateTimeOffset.Now;
				SaveMetadata(videoFileName, metaData);
				// Cleared so location updates between segments are not appended to a closed
				// record.
				metaData = null;
			}
		}

		public void SaveMetadata(string videoFileName, VideoMetadata data)
		{
			var fileName = GetMetadataFileName(videoFileName);
			try
			{
				// Serialised as UTF-8 JSON; FileMode.Create overwrites an existing file, and any
				// error is silently ignored, leaving no file or a partial one.
				var serialized = Newtonsoft.Json.JsonConvert.SerializeObject(data);
				var buffer = Encoding.UTF8.GetBytes(serialized);
				using (var outStream = File.Open(fileName, FileMode.Create))
				{
					outStream.Write(buffer, 0, buffer.Length);
					outStream.Close();
				}
			}
			catch
			{
			}
		}

		public VideoMetadata GetMetadata(string videoFileName)
		{
			var fileName = GetMetadataFileName(videoFileName);
			try
			{
				using (var inStream = File.Open(fileName, FileMode.Open))
				using (var reader = new StreamReader(inStream, Encoding.UTF8))
				{
					// Returns null when the file is missing or unreadable, or when the JSON cannot
					// be parsed.
					return Newtonsoft.Json.JsonConvert.DeserializeObject<VideoMetadata>(reader.ReadToEnd());
				}
			}
			catch
			{
				return null;
			}
		}

		public void CopyMetadataToCloudFolder(string videoFileName)
		{
			var fileName = Path.GetFileName(videoFileName);

			var thumbnailPath = Path.Combine(CloudPath, Path.ChangeExtension(fileName, ".jpg"));
			// A small micro-kind frame from the video is saved as a JPEG at quality 100 next to
			// the copied metadata in the cloud folder.
			var thumbnail = ThumbnailUtils.CreateVideoThumbnail(GetVideoFileName(videoFileName), ThumbnailKind.MicroKind);
			var fileStream = new FileStream(thumbnailPath, FileMode.Create);
			thumbnail.Compress(Android.Graphics.Bitmap.CompressFormat.Jpeg, 100, fileStream);
			fileStream.Flush();
			fileStream.Close();
			thumbnail.Dispose();

			var sourcePath = GetMetadataFileName(videoFileName);
			var destPath = Path.Combine(CloudPath, Path.GetFileName(sourcePath));
			// Overwrites an earlier copy; throws if the source .dat file does not exist.
			File.Copy(sourcePath, destPath, true);
		}

		public void RemoveMetadataFromCloudFolder(string videoFileName)
		{
			var fileName = Path.GetFileName(videoFileName);

			var metadataPath = GetMetadataFileName(videoFileName);
			var file = Path.Combine(CloudPath, Path.GetFileName(metadataPath));
			var thumbnailPath = Path.Combine(CloudPath, Path.ChangeExtension(fileName, ".jpg"));
			if (File.Exists(file))
				File.Delete(file);
			if (File.Exists(thumbnailPath))
				File.Delete(thumbnailPath);
		}
		
		public async Task SetPreviewSurfaceHolder(ISurfaceHolder holder)
		{
			// Passing the current holder again first runs the null path, releasing the camera, so
			// the camera is then fully reopened on the same surface.
			if (holder != null && holder == previewSurfaceHolder)
			{
				await SetPreviewSurfaceHolder(null);
			}

			previewSurfaceHolder = holder;
			// During a session the new holder is only stored; the recorder keeps its current
			// surface until the next segment.
			if (IsRecording)
				return;
			
			if (holder == null)
			{
				await ReleaseCamera();
				return;
			}

			var cam = await GetCameraInstance();
			if (cam != null)
			{
				cam.StopPreview();
				cam.Reconnect();
				cam.SetPreviewDisplay(holder);
				cam.StartPreview();
			}

			// A pending pause is cleared by starting a new session now that a surface exists.
			if (paused)
			{
				await SetPaused(false);
			}

			if (resumeRecord)
			{
				await StartRecording();
				resumeRecord = false;
			}
		}

		public async Task UpdatePreviewOrientation()
		{
			// Taken so the orientation parameters are not changed while a segment is starting or
			// stopping.
			await recorderSemaphore.WaitAsync().ConfigureAwait(false);

			try
			{
				SetCameraDisplayOrientation(GetSurfaceOrientation());
			}
			finally
			{
				recorderSemaphore.Release();
			}
		}

		public async Task PausePreview()
		{
			// Preview control is ignored during recording because the camera belongs to
			// MediaRecorder then.
			if (IsRecording)
				return;

			if (previewSurfaceHolder != null)
			{
				await ReleaseCamera();
			}
		}

		public async Task ResumePreview()
		{
			if (IsRecording)
				return;

			if (previewSurfaceHolder != null)
			{
				await ResetCamera();
			}
		}

		private void SetSnapshotResolution()
		{
			if (cameraInstance == null)
				return;

			int width = 0, height = 0;
			if ((userSettings != null) && (!string.IsNullOrEmpty(userSettings.BlackBox_SnapshotResolution)))
			{
				// Expects the form WIDTHxHEIGHT; example "1920x1080" gives an index of 4, width
				// 1920 and height 1080. A leading "x" or no "x" leaves both at 0; a value above
				// 32767 or non-numeric text throws from ToInt16.
				var ord = userSettings.BlackBox_SnapshotResolution.IndexOf("x", StringComparison.Ordinal);
				if (ord > 0)
				{
					width = System.Convert.ToInt16(userSettings.BlackBox_SnapshotResolution.Substring(0, ord));
					height = System.Convert.ToInt16(userSettings.BlackBox_SnapshotResolution.Substring(ord + 1));
				}
			}

			var cameraParameters = cameraInstance.GetParameters();
			var resolutions = cameraParameters.SupportedPictureSizes.ToList();

			// The stored size is used only if the camera lists it exactly.
			if ((width != 0) && (height != 0))
			{
				if (resolutions.Any(s => (s.Width == width) && (s.Height == height)))
				{
					cameraParameters.SetPictureSize(width, height);
					cameraInstance.SetParameters(cameraParameters);
					return;
				}
			}

			if (!resolutions.Any())
				return;

			// Otherwise the widest supported size wins, a tie keeping the first one listed, and it
			// is written back as the new preference.
			var selected = new Camera.Size(null, 0, 0);
			foreach (var res in resolutions)
			{
				if (res.Width > selected.Width)
					selected = res;
			}

			cameraParameters.SetPictureSize(selected.Width, selected.Height);
			cameraInstance.SetParameters(cameraParameters);

			if (userSettings != null)
				userSettings.BlackBox_SnapshotResolution = selected.Width.ToString(System.Globalization.CultureInfo.InvariantCulture) + "x" + selected.Height.ToString(System.Globalization.CultureInfo.InvariantCulture);
		}

		public async Task TakeSnapshot()
		{
			if (IsRecording && videoSnapshotNotSupported)
			{
				if (OnBlackboxStatusChange != null)
				{
					OnBlackboxStatusChange(BlackboxMessage.SnapshotNotSupported);
				}
				return;
			}

			// Drops a request while one is in progress; the flag is cleared in OnPictureTaken or
			// on failure.
			if (isTakingPhoto)
				return;

			isTakingPhoto = true;

			// The snapshot semaphore is not released on success here: it stays held until
			// OnPictureTaken runs, so no segment switch happens while a picture is pending.
			await snapshotSemaphore.WaitAsync().ConfigureAwait(false);

			await recorderSemaphore.WaitAsync().ConfigureAwait(false);

			var cam = await GetCameraInstance();
			if (cam == null)
			{
				isTakingPhoto = false;
				recorderSemaphore.Release();
				snapshotSemaphore.Release();
				return;
			}

			try
			{
				SetCameraDisplayOrientation(GetSurfaceOrientation());
				if (IsRecording)
				{
					//tats sound spolu s recordingom na niektorych zariadeniach sposobuje problem
					DisableShutterSound();
				}

				// The JPEG callback is this instance, so the result arrives in OnPictureTaken; raw
				// and postview data are not requested.
				cam.TakePicture(this, null, null, this);
			}
			catch (Exception)
			{
				// Failure during recording marks video snapshots as unsupported for the rest of
				// the instance's life.
				if (IsRecording)
				{
					videoSnapshotNotSupported = true;
					if (OnBlackboxStatusChange != null)
						OnBlackboxStatusChange(BlackboxMessage.SnapshotNotSupported);
				}

				// On failure the preview and shutter sound are restored and the snapshot semaphore
				// is released here, since OnPictureTaken will not run.
				cam.StartPreview();
				EnableShutterSound();
				isTakingPhoto = false;
				snapshotSemaphore.Release();
			}
			finally
			{
				recorderSemaphore.Release();
			}
		}

		public void OnPictureTaken(byte[] data, Camera camera)
		{
			try
			{
				var cam = GetCameraInstance().Result;
				// The preview stops after a picture is taken and must be restarted; failures here
				// are ignored so the semaphore below is still released.
				cam.StartPreview();
				EnableShutterSound();
			}
			catch
			{
			}

			isTakingPhoto = false;
			// Releases the semaphore taken in TakeSnapshot before the file is written, so segment
			// switches can resume at once.
			snapshotSemaphore.Release();

			if ((data == null) || (data.Length == 0))
				return;

			var fileName = GetPictureFilePath();
			if (string.IsNullOrEmpty(fileName))
				return;
			try
			{
				// A failed write deletes the partial file, but SnapshotSaved is still raised from
				// the finally block.
				using (var outStream = File.Open(fileName, FileMode.Create))
				{
					outStream.Write(data, 0, data.Length);
					outStream.Close();
				}
			}
			catch
			{
				if (File.Exists(fileName))
					File.Delete(fileName);
			}
			finally
			{
				if (OnBlackboxStatusChange != null)
				{
					OnBlackboxStatusChange(BlackboxMessage.SnapshotSaved);
				}
			}
		}

		public void OnShutter()
		{
		}

		public string GetAppLabel()
		{
			try
			{
				ApplicationInfo appInfo = context.PackageManager.GetApplicationInfo(context.ApplicationInfo.PackageName, 0);
				// Returns an empty string if the label cannot be read, and GetPictureFilePath then
				// uses the app name resource.
				return (appInfo != null) ? context.PackageManager.GetApplicationLabel(appInfo) : string.Empty;
			}
			catch
			{
				return string.Empty;
			}
		}

		private string GetPictureFilePath()
		{
			var picturesPath = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures);
			if (picturesPath == null)
				return null;

			string albumName = GetAppLabel();
			if (string.IsNullOrEmpty(albumName))
				albumName = context.GetString(Resource.String.ApplicationName);
			
			var picturesDir = Path.Combine(picturesPath.Path, albumName);
			try
			{
				if (!Directory.Exists(picturesDir))
					Directory.CreateDirectory(picturesDir);
			}
			catch
			{
				return null;
			}


			// Named by time to the second, so a second snapshot in the same second overwrites the
			// first.
			var df = new Java.Text.SimpleDateFormat("yyyyMMdd_HHmmss");
			string date = df.Format(new Java.Util.Date());
			var fileName = Path.Combine(picturesDir, date + ".jpg");

			return fileName;
		}

		private async Task MoveOldFiles(AndroidFileStorage fileStorage)
		{
			// Delayed ten seconds so the move of the older folders does not compete with startup.
			await Task.Delay(10000);

			var docDir = fileStorage.GetFilesDir();
			var rootDir = Path.Combine(fileStorage.RootPath, "Dashcam");

			var oldFolder = Path.Combine(docDir, "Temp");
			// The old Temp folder under the app files directory is deleted outright; loop segments
			// there are not kept.
			if (Directory.Exists(oldFolder))
				fileStorage.DeleteDirectory(oldFolder, true);

			var oldLoopFilesFolder = Path.Combine(docDir, "Saved");
			var oldSaveFilesFolderInRH = Path.Combine(rootDir, "Saved");
			// Moves run only when both source and target exist, and the source is deleted only
			// after a successful move.
			if (Directory.Exists(oldLoopFilesFolder) && Directory.Exists(oldSaveFilesFolderInRH))
			{
				var result = await fileStorage.MoveDirAsync(oldLoopFilesFolder, oldSaveFilesFolderInRH);
				if (result)
					fileStorage.DeleteDirectory(oldLoopFilesFolder, true);
			}

			var oldCloudFilesFolder = Path.Combine(docDir, "Cloud");
			var oldCloudFilesFolderInRootDir = Path.Combine(rootDir, "Cloud");
			if (Directory.Exists(oldCloudFilesFolder) && Directory.Exists(oldCloudFilesFolderInRootDir))
			{
				var result = await fileStorage.MoveDirAsync(oldCloudFilesFolder, oldCloudFilesFolderInRootDir);
				if (result)
					fileStorage.DeleteDirectory(oldCloudFilesFolder, true);
			}
		}

		public void OnError(MediaRecorder mr, [GeneratedEnum] MediaRecorderError what, int extra)
		{
			// The session stop uses the default argument, so auto-start is disabled; the error is
			// reported after the stop completes, and only if a camera is still open.
			StopRecording().ContinueWith(error =>
			{
				if (cameraInstance != null && OnBlackboxStatusChange != null)
					OnBlackboxStatusChange(BlackboxMessage.RecordingError);
			});
		}

		private bool IsFreeSpace(bool onlyForSegment)
		{
			long fileLength = 0;
			// Rough byte sizes for one full loop at each quality level; any other quality gives 0,
			// so the check then passes whenever free space is positive.
			switch ((CamcorderQuality) userSettings.BlackBox_VideoQuality)
			{
				case CamcorderQuality.Qcif:
					fileLength = 3000000;
					break;
				case CamcorderQuality.Cif:
					fileLength = 12000000;
					break;
				case CamcorderQuality.Q480p:
					fileLength = 30000000;
					break;
				case CamcorderQuality.Q720p:
					fileLength = 60000000;
					break;
				case CamcorderQuality.Q1080p:
					fileLength = 100000000;
					break;
				case CamcorderQuality.Q2160p:
					fileLength = 150000000;
					break;
			}

			fileLength *= userSettings.BlackBox_LoopDuration;

			if (onlyForSegment)
				fileLength /= 5;

			// A 10% margin is added. Example: CIF, 5-minute loop, one segment: 12,000,000 * 5 / 5
			// * 1.1 = 13,200,000 bytes.
			return fileLength*1.1f < fileStorage.FreeSpace;
		}

		private void CrashDetectorOnOnCrashDetected()
		{
			// A detected crash saves all listed segments, including the current one once its
			// segment ends.
			Save();
		}
	}
}

// Stand-in for Mono.Android: Android.Media (MediaRecorder, CamcorderProfile, AudioManager, MediaPlayer,
// ThumbnailUtils). The recorder records what it is asked and writes an empty file; nothing is encoded or played.
using System;
using System.IO;
using Android.Graphics;
using Android.Hardware;
using Android.Provider;
using Android.Runtime;
using Android.Views;

namespace Android.Media
{
	public enum AudioEncoder { Default = 0, AmrNb = 1, Aac = 3 }
	public enum AudioSource { Default = 0, Mic = 1, Camcorder = 5 }
	public enum OutputFormat { Default = 0, ThreeGpp = 1, Mpeg4 = 2 }
	public enum VideoEncoder { Default = 0, H263 = 1, H264 = 2 }
	public enum VideoSource { Default = 0, Camera = 1 }
	public enum MediaRecorderError { Unknown = 1, ServerDied = 100 }
	public enum RingerMode { Silent = 0, Vibrate = 1, Normal = 2 }

	public enum CamcorderQuality
	{
		Low = 0,
		High = 1,
		Qcif = 2,
		Cif = 3,
		Q480p = 4,
		Q720p = 5,
		Q1080p = 6,
		Qvga = 7,
		Q2160p = 8
	}

	/// <summary>The stand-in camera offers no camcorder profiles.</summary>
	public class CamcorderProfile : Java.Lang.Object
	{
		private CamcorderProfile()
		{
		}

		public static bool HasProfile(CamcorderQuality quality)
		{
			return false;
		}

		public static bool HasProfile(int cameraId, CamcorderQuality quality)
		{
			return false;
		}

		public static CamcorderProfile Get(CamcorderQuality quality)
		{
			return null;
		}

		public int AudioBitRate { get; set; }
		public int AudioChannels { get; set; }
		public AudioEncoder AudioCodec { get; set; }
		public int AudioSampleRate { get; set; }
		public OutputFormat FileFormat { get; set; }
		public int VideoBitRate { get; set; }
		public VideoEncoder VideoCodec { get; set; }
		public int VideoFrameHeight { get; set; }
		public int VideoFrameRate { get; set; }
		public int VideoFrameWidth { get; set; }
	}

	/// <summary>
	/// Keeps its settings and follows Android's states: Prepare needs an output file and creates
	/// it (empty), Start needs Prepare, Stop needs Start; a call out of order throws
	/// IllegalStateException.
	/// </summary>
	public class MediaRecorder : Java.Lang.Object
	{
		private enum State { Initial, Prepared, Recording, Released }

		private State state = State.Initial;
		internal Camera Camera;
		internal string OutputFile;
		internal Surface PreviewDisplay;
		internal AudioSource? AudioSource;
		internal VideoSource? VideoSource;
		internal OutputFormat OutputFormat;
		internal VideoEncoder VideoEncoder;
		internal AudioEncoder AudioEncoder;
		internal int VideoWidth, VideoHeight, VideoFrameRate, VideoBitRate;
		internal int AudioChannels, AudioSamplingRate, AudioBitRate;
		internal int MaxDuration, OrientationHint;
		internal float Latitude, Longitude;
		internal IOnErrorListener ErrorListener;

		public interface IOnErrorListener : IJavaObject
		{
			void OnError(MediaRecorder mr, [GeneratedEnum] MediaRecorderError what, int extra);
		}

		public void SetCamera(Camera c) { Camera = c; }
		public void SetAudioSource(AudioSource audioSource) { AudioSource = audioSource; }
		public void SetVideoSource(VideoSource videoSource) { VideoSource = videoSource; }
		public void SetOutputFormat(OutputFormat outputFormat) { OutputFormat = outputFormat; }
		public void SetVideoEncoder(VideoEncoder videoEncoder) { VideoEncoder = videoEncoder; }
		public void SetAudioEncoder(AudioEncoder audioEncoder) { AudioEncoder = audioEncoder; }
		public void SetVideoSize(int width, int height) { VideoWidth = width; VideoHeight = height; }
		public void SetVideoFrameRate(int rate) { VideoFrameRate = rate; }
		public void SetVideoEncodingBitRate(int bitRate) { VideoBitRate = bitRate; }
		public void SetAudioChannels(int numChannels) { AudioChannels = numChannels; }
		public void SetAudioSamplingRate(int samplingRate) { AudioSamplingRate = samplingRate; }
		public void SetAudioEncodingBitRate(int bitRate) { AudioBitRate = bitRate; }
		public void SetMaxDuration(int maxDurationMs) { MaxDuration = maxDurationMs; }
		public void SetOrientationHint(int degrees) { OrientationHint = degrees; }
		public void SetLocation(float latitude, float longitude) { Latitude = latitude; Longitude = longitude; }
		public void SetOnErrorListener(IOnErrorListener l) { ErrorListener = l; }
		public void SetOutputFile(string path) { OutputFile = path; }
		public void SetPreviewDisplay(Surface sv) { PreviewDisplay = sv; }

		public void Prepare()
		{
			Expect(State.Initial, "prepare");
			if (OutputFile == null || VideoSource == null)
				throw new Java.Lang.IllegalStateException("prepare called before the source and output file were set");
			File.Create(OutputFile).Dispose();
			state = State.Prepared;
		}

		public void Start()
		{
			Expect(State.Prepared, "start");
			state = State.Recording;
		}

		public void Stop()
		{
			Expect(State.Recording, "stop");
			state = State.Initial;
		}

		/// <summary>Back to the initial state: camera, sources, output file and preview are unset.</summary>
		public void Reset()
		{
			if (state == State.Released)
				throw new Java.Lang.IllegalStateException("reset called after release");
			Camera = null;
			OutputFile = null;
			PreviewDisplay = null;
			AudioSource = null;
			VideoSource = null;
			state = State.Initial;
		}

		public void Release()
		{
			state = State.Released;
		}

		private void Expect(State expected, string call)
		{
			if (state != expected)
				throw new Java.Lang.IllegalStateException(call + " called in state " + state);
		}
	}

	public enum AudioFocus { Gain = 1, GainTransient = 2, GainTransientMayDuck = 3, Loss = -1, LossTransient = -2, LossTransientCanDuck = -3 }
	public enum AudioFocusRequest { Failed = 0, Granted = 1 }
	public enum Stream { VoiceCall = 0, Music = 3 }
	public enum Mode { Normal = 0, InCall = 2 }
	public enum ScoAudioState { Error = -1, Disconnected = 0, Connected = 1, Connecting = 2 }

	/// <summary>
	/// The device's audio: it keeps the ringer mode, the audio mode and speaker state, and who
	/// holds the audio focus (granted to each request; the holder before is told it lost it). The
	/// device has no Bluetooth audio.
	/// </summary>
	public class AudioManager : Java.Lang.Object
	{
		public const string ActionScoAudioStateUpdated = "android.media.ACTION_SCO_AUDIO_STATE_UPDATED";
		public const string ExtraScoAudioState = "android.media.extra.SCO_AUDIO_STATE";

		private IOnAudioFocusChangeListener focusHolder;

		internal AudioManager()
		{
		}

		public RingerMode RingerMode { get; set; } = RingerMode.Normal;
		public Mode Mode { get; set; } = Mode.Normal;
		public bool SpeakerphoneOn { get; set; }
		public bool BluetoothScoOn { get; set; }

		public bool BluetoothA2dpOn
		{
			get { return false; }
		}

		public bool IsBluetoothScoAvailableOffCall
		{
			get { return false; }
		}

		public AudioFocusRequest RequestAudioFocus(IOnAudioFocusChangeListener l, [GeneratedEnum] Stream streamType, [GeneratedEnum] AudioFocus durationHint)
		{
			IOnAudioFocusChangeListener previous;
			lock (this)
			{
				previous = focusHolder;
				focusHolder = l;
			}
			if (previous != null && previous != l)
				previous.OnAudioFocusChange(AudioFocus.Loss);
			return AudioFocusRequest.Granted;
		}

		public AudioFocusRequest AbandonAudioFocus(IOnAudioFocusChangeListener l)
		{
			lock (this)
			{
				if (focusHolder == l)
					focusHolder = null;
			}
			return AudioFocusRequest.Granted;
		}

		/// <summary>Without Bluetooth, the SCO link fails at once (ACTION_SCO_AUDIO_STATE_UPDATED with ERROR).</summary>
		public void StartBluetoothSco()
		{
			var intent = new Android.Content.Intent(ActionScoAudioStateUpdated);
			intent.PutExtra(ExtraScoAudioState, (int)ScoAudioState.Error);
			Android.App.Host.SendBroadcast(Android.App.Application.Context, intent);
		}

		public void StopBluetoothSco()
		{
		}

		public interface IOnAudioFocusChangeListener : IJavaObject
		{
			void OnAudioFocusChange([GeneratedEnum] AudioFocus focusChange);
		}
	}

	/// <summary>
	/// Keeps its data source and follows Android's states (Prepare after SetDataSource, Start after
	/// Prepare). There is nothing to render, so a started sound completes at once (Completion).
	/// </summary>
	public class MediaPlayer : Java.Lang.Object
	{
		private enum State { Idle, Initialized, Prepared, Started, Stopped, Released }

		private State state = State.Idle;
		internal Android.Net.Uri DataSource;
		internal Stream StreamType = Stream.Music;

		public event EventHandler Completion;

		public bool IsPlaying
		{
			get { return state == State.Started; }
		}

		public void SetAudioStreamType([GeneratedEnum] Stream streamtype)
		{
			StreamType = streamtype;
		}

		public void SetDataSource(Android.Content.Context context, Android.Net.Uri uri)
		{
			Expect(State.Idle, "setDataSource");
			DataSource = uri;
			state = State.Initialized;
		}

		public void Prepare()
		{
			if (state != State.Initialized && state != State.Stopped)
				throw new Java.Lang.IllegalStateException("prepare called in state " + state);
			state = State.Prepared;
		}

		public void Start()
		{
			Expect(State.Prepared, "start");
			state = State.Started;
			state = State.Prepared;
			Completion?.Invoke(this, EventArgs.Empty);
		}

		public void Stop()
		{
			if (state == State.Prepared || state == State.Started)
				state = State.Stopped;
		}

		public void Release()
		{
			state = State.Released;
		}

		private void Expect(State expected, string call)
		{
			if (state != expected)
				throw new Java.Lang.IllegalStateException(call + " called in state " + state);
		}
	}

	public static class ThumbnailUtils
	{
		/// <summary>A blank thumbnail, or null when the video does not exist.</summary>
		public static Bitmap CreateVideoThumbnail(string filePath, ThumbnailKind kind)
		{
			return File.Exists(filePath) ? new Bitmap() : null;
		}
	}
}

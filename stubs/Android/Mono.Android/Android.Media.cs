// Stand-in for Mono.Android: Android.Media (MediaRecorder, CamcorderProfile, AudioManager, MediaPlayer,
// ThumbnailUtils). The recorder writes an empty output file; nothing is recorded, encoded or played.
using System;
using System.IO;
using Android.Graphics;
using Android.Hardware;
using Android.Provider;
using Android.Runtime;
using Android.Views;

namespace Android.Media
{
	public enum AudioEncoder { Default = 0 }
	public enum AudioSource { Camcorder = 5 }
	public enum OutputFormat { Mpeg4 = 2 }
	public enum VideoEncoder { H264 = 2 }
	public enum VideoSource { Camera = 1 }
	public enum MediaRecorderError { }
	public enum RingerMode { Silent = 0, Vibrate = 1, Normal = 2 }

	public enum CamcorderQuality
	{
		Low = 0,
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

	/// <summary>Prepare creates the output file, empty; nothing is recorded into it.</summary>
	public class MediaRecorder : Java.Lang.Object
	{
		private string outputFile;

		public interface IOnErrorListener : IJavaObject
		{
			void OnError(MediaRecorder mr, [GeneratedEnum] MediaRecorderError what, int extra);
		}

		public void SetCamera(Camera c) { }
		public void SetAudioSource(AudioSource audioSource) { }
		public void SetVideoSource(VideoSource videoSource) { }
		public void SetOutputFormat(OutputFormat outputFormat) { }
		public void SetVideoEncoder(VideoEncoder videoEncoder) { }
		public void SetAudioEncoder(AudioEncoder audioEncoder) { }
		public void SetVideoSize(int width, int height) { }
		public void SetVideoFrameRate(int rate) { }
		public void SetVideoEncodingBitRate(int bitRate) { }
		public void SetAudioChannels(int numChannels) { }
		public void SetAudioSamplingRate(int samplingRate) { }
		public void SetAudioEncodingBitRate(int bitRate) { }
		public void SetMaxDuration(int maxDurationMs) { }
		public void SetOrientationHint(int degrees) { }
		public void SetLocation(float latitude, float longitude) { }
		public void SetOnErrorListener(IOnErrorListener l) { }
		public void SetOutputFile(string path) { outputFile = path; }
		public void SetPreviewDisplay(Surface sv) { }

		public void Prepare()
		{
			File.Create(outputFile).Dispose();
		}

		public void Start()
		{
		}

		public void Stop()
		{
		}

		public void Reset()
		{
		}

		public void Release()
		{
		}
	}

	public enum AudioFocus { GainTransientMayDuck = 3, Loss = -1 }
	public enum AudioFocusRequest { Failed = 0, Granted = 1 }
	public enum Stream { VoiceCall = 0, Music = 3 }
	public enum Mode { Normal = 0, InCall = 2 }
	public enum ScoAudioState { Error = -1, Connected = 1 }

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

	/// <summary>There is nothing to render, so a started sound completes at once (Completion) and none is ever playing.</summary>
	public class MediaPlayer : Java.Lang.Object
	{
		public event EventHandler Completion;

		public bool IsPlaying
		{
			get { return false; }
		}

		public void SetAudioStreamType([GeneratedEnum] Stream streamtype)
		{
		}

		public void SetDataSource(Android.Content.Context context, Android.Net.Uri uri)
		{
		}

		public void Prepare()
		{
		}

		public void Start()
		{
			Completion?.Invoke(this, EventArgs.Empty);
		}

		public void Stop()
		{
		}

		public void Release()
		{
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

// Stand-in for Mono.Android: Android.Hardware (Camera and the sensors). They record what they are
// asked and capture nothing.
using System.Collections.Generic;
using Android.Runtime;
using Android.Views;

namespace Android.Hardware
{
	public enum CameraFacing
	{
		Back = 0,
		Front = 1
	}

	/// <summary>The stand-in device has one back camera, mounted at 90°.</summary>
	public class Camera : Java.Lang.Object
	{
		private readonly Parameters parameters = new Parameters();

		private Camera()
		{
		}

		public static int NumberOfCameras
		{
			get { return 1; }
		}

		public static void GetCameraInfo(int cameraId, CameraInfo cameraInfo)
		{
			cameraInfo.Facing = CameraFacing.Back;
			cameraInfo.Orientation = 90;
		}

		public static Camera Open(int cameraId)
		{
			if (cameraId < 0 || cameraId >= NumberOfCameras)
				throw new Java.Lang.RuntimeException("Fail to connect to camera service");
			return new Camera();
		}

		internal int DisplayOrientation;
		internal ISurfaceHolder PreviewDisplay;
		internal bool Previewing;
		internal bool Locked = true;
		internal bool Released;

		public Parameters GetParameters()
		{
			return parameters;
		}

		public void SetParameters(Parameters parameters)
		{
		}

		public void SetDisplayOrientation(int degrees)
		{
			DisplayOrientation = degrees;
		}

		public void SetPreviewDisplay(ISurfaceHolder holder)
		{
			PreviewDisplay = holder;
		}

		public void StartPreview()
		{
			Previewing = true;
		}

		public void StopPreview()
		{
			Previewing = false;
		}

		public void Unlock()
		{
			Locked = false;
		}

		public void Reconnect()
		{
			Locked = true;
		}

		public void Release()
		{
			Released = true;
			Previewing = false;
		}

		public bool EnableShutterSound(bool enabled)
		{
			return true;
		}

		/// <summary>Calls back at once, with an empty picture; the preview stops, as on Android.</summary>
		public void TakePicture(IShutterCallback shutter, IPictureCallback raw, IPictureCallback postview, IPictureCallback jpeg)
		{
			Previewing = false;
			shutter?.OnShutter();
			raw?.OnPictureTaken(null, this);
			postview?.OnPictureTaken(null, this);
			jpeg?.OnPictureTaken(new byte[0], this);
		}

		public class CameraInfo : Java.Lang.Object
		{
			public CameraFacing Facing { get; set; }
			public int Orientation { get; set; }
		}

		public class Size : Java.Lang.Object
		{
			public Size(Camera outerInstance, int w, int h)
			{
				Width = w;
				Height = h;
			}

			public int Width { get; set; }
			public int Height { get; set; }
		}

		/// <summary>Keeps what is set; supports three focus modes, 15–30 fps and three sizes.</summary>
		public class Parameters : Java.Lang.Object
		{
			public const string FocusModeAuto = "auto";
			public const string FocusModeFixed = "fixed";
			public const string FocusModeInfinity = "infinity";

			public string FocusMode { get; set; } = FocusModeAuto;
			internal bool RecordingHint;
			internal int Rotation;
			public Size PreviewSize { get; private set; }
			public Size PictureSize { get; private set; }

			public IList<string> SupportedFocusModes { get; } = new List<string> { FocusModeAuto, FocusModeFixed, FocusModeInfinity };
			public IList<int[]> SupportedPreviewFpsRange { get; } = new List<int[]> { new[] { 15000, 30000 } };
			public IList<Size> SupportedPreviewSizes { get; } = new List<Size> { new Size(null, 1920, 1080), new Size(null, 1280, 720), new Size(null, 640, 480) };
			public IList<Size> SupportedPictureSizes { get; } = new List<Size> { new Size(null, 1920, 1080), new Size(null, 1280, 720), new Size(null, 640, 480) };

			public void SetRecordingHint(bool hint)
			{
				RecordingHint = hint;
			}

			public void SetRotation(int rotation)
			{
				Rotation = rotation;
			}

			public void SetPreviewSize(int width, int height)
			{
				PreviewSize = new Size(null, width, height);
			}

			public void SetPictureSize(int width, int height)
			{
				PictureSize = new Size(null, width, height);
			}
		}

		public interface IPictureCallback : IJavaObject
		{
			void OnPictureTaken(byte[] data, Camera camera);
		}

		public interface IShutterCallback : IJavaObject
		{
			void OnShutter();
		}
	}

	public enum SensorType
	{
		Accelerometer = 1,
		LinearAcceleration = 10
	}

	public enum SensorDelay
	{
		Normal = 3
	}

	public enum SensorStatus
	{
		Unreliable = 0,
		AccuracyLow = 1,
		AccuracyMedium = 2,
		AccuracyHigh = 3
	}

	public sealed class Sensor : Java.Lang.Object
	{
		internal Sensor(SensorType type)
		{
			Type = type;
		}

		public SensorType Type { get; }
	}

	public class SensorEvent : Java.Lang.Object
	{
		internal SensorEvent(Sensor sensor, float[] values)
		{
			Sensor = sensor;
			Values = values;
		}

		public Sensor Sensor { get; }
		public IList<float> Values { get; }
	}

	public interface ISensorEventListener : IJavaObject
	{
		void OnAccuracyChanged(Sensor sensor, [GeneratedEnum] SensorStatus accuracy);
		void OnSensorChanged(SensorEvent e);
	}

	/// <summary>An accelerometer and a linear-acceleration sensor, which keep their listeners and measure nothing.</summary>
	public class SensorManager : Java.Lang.Object
	{
		private readonly List<ISensorEventListener> listeners = new List<ISensorEventListener>();

		internal SensorManager()
		{
		}

		public Sensor GetDefaultSensor(SensorType type)
		{
			return new Sensor(type);
		}

		public bool RegisterListener(ISensorEventListener listener, Sensor sensor, SensorDelay rateUs)
		{
			lock (listeners) listeners.Add(listener);
			return true;
		}

		public void UnregisterListener(ISensorEventListener listener)
		{
			lock (listeners) listeners.RemoveAll(l => l == listener);
		}
	}
}

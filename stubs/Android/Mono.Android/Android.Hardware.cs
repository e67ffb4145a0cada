// Stand-in for Mono.Android: Android.Hardware (Camera and the sensors). They capture and measure
// nothing.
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
				throw new Java.Lang.RuntimeException("The device has no camera " + cameraId);
			return new Camera();
		}

		public Parameters GetParameters()
		{
			// The same object comes back on every call here, so changes to it show without
			// SetParameters. Android returns a fresh copy each time and applies only what
			// SetParameters passes.
			return parameters;
		}

		public void SetParameters(Parameters parameters)
		{
		}

		public void SetDisplayOrientation(int degrees)
		{
		}

		public void SetPreviewDisplay(ISurfaceHolder holder)
		{
		}

		public void StartPreview()
		{
		}

		public void StopPreview()
		{
		}

		public void Unlock()
		{
		}

		public void Reconnect()
		{
		}

		public void Release()
		{
		}

		public bool EnableShutterSound(bool enabled)
		{
			return true;
		}

		/// <summary>Calls back at once, with an empty picture.</summary>
		public void TakePicture(IShutterCallback shutter, IPictureCallback raw, IPictureCallback postview, IPictureCallback jpeg)
		{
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

		/// <summary>Supports three focus modes, 15–30 fps and three sizes.</summary>
		public class Parameters : Java.Lang.Object
		{
			public const string FocusModeAuto = "auto";
			public const string FocusModeFixed = "fixed";
			public const string FocusModeInfinity = "infinity";

			public string FocusMode { get; set; } = FocusModeAuto;

			public IList<string> SupportedFocusModes { get; } = new List<string> { FocusModeAuto, FocusModeFixed, FocusModeInfinity };
			public IList<int[]> SupportedPreviewFpsRange { get; } = new List<int[]> { new[] { 15000, 30000 } };
			public IList<Size> SupportedPreviewSizes { get; } = new List<Size> { new Size(null, 1920, 1080), new Size(null, 1280, 720), new Size(null, 640, 480) };
			public IList<Size> SupportedPictureSizes { get; } = new List<Size> { new Size(null, 1920, 1080), new Size(null, 1280, 720), new Size(null, 640, 480) };

			public void SetRecordingHint(bool hint)
			{
			}

			public void SetRotation(int rotation)
			{
			}

			public void SetPreviewSize(int width, int height)
			{
			}

			public void SetPictureSize(int width, int height)
			{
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
		public Sensor Sensor { get; }
		public IList<float> Values { get; }
	}

	public interface ISensorEventListener : IJavaObject
	{
		void OnAccuracyChanged(Sensor sensor, [GeneratedEnum] SensorStatus accuracy);
		void OnSensorChanged(SensorEvent e);
	}

	/// <summary>An accelerometer and a linear-acceleration sensor, which measure nothing.</summary>
	public class SensorManager : Java.Lang.Object
	{
		internal SensorManager()
		{
		}

		/// <summary>
		/// Every type gives a sensor here, while Android gives null for a type the device lacks.
		/// </summary>
		public Sensor GetDefaultSensor(SensorType type)
		{
			return new Sensor(type);
		}

		public bool RegisterListener(ISensorEventListener listener, Sensor sensor, SensorDelay rateUs)
		{
			return true;
		}

		public void UnregisterListener(ISensorEventListener listener)
		{
		}
	}
}

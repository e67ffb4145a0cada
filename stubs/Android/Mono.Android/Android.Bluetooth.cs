// Stand-in for Mono.Android: Android.Bluetooth. The stand-in device has no Bluetooth.
namespace Android.Bluetooth
{
	public enum ProfileType
	{
		Headset = 1
	}

	public enum ProfileState
	{
		Disconnected = 0,
		Connected = 2
	}

	/// <summary>The stand-in device has no Bluetooth: DefaultAdapter is null.</summary>
	public sealed class BluetoothAdapter : Java.Lang.Object
	{
		private BluetoothAdapter()
		{
		}

		public static BluetoothAdapter DefaultAdapter
		{
			get { return null; }
		}

		public ProfileState GetProfileConnectionState([Android.Runtime.GeneratedEnum] ProfileType profile)
		{
			return ProfileState.Disconnected;
		}
	}
}

using Model;

namespace Contracts
{
	/// <summary>
	/// Identity of the device and the app.
	/// </summary>
	public interface IDeviceInfoService
	{
		string DeviceID { get; }
		string AppVersion { get; }
		string DeviceUserAgent { get; }
		string OsFamily { get; }
		string OsVersion { get; }
		OSType OSType { get; }
	}
}

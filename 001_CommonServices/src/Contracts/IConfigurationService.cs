namespace Contracts
{
	/// <summary>
	/// Tuning values of the speedcam and speed-limit services.
	/// </summary>
	public interface IConfigurationService
	{
		/// <summary>Seconds between two online speedcam downloads.</summary>
		int SpeedcamDownloadInterval { get; }
		/// <summary>Fixes less accurate than this many metres are not used for warnings.</summary>
		int AccurancyLimit { get; }
		/// <summary>Margin that a loaded speed-limit area is grown by.</summary>
		int SpeedlimitSquareGrow { get; }
	}
}

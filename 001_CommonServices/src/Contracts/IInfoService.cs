namespace Contracts
{
	/// <summary>
	/// Driving state worked out from the fixes.
	/// </summary>
	public interface IInfoService
	{
		event OnDriveDetectedHandler OnDriveDetected;
	}
}

namespace Contracts
{
	/// <summary>
	/// Size and positions of the overlay shown over other apps.
	/// </summary>
	public interface IOverlaySettings
	{
		string OverlaySize { get; }
		float OverlaySpeedLayoutX { get; set; }
		float OverlaySpeedLayoutY { get; set; }
		float OverlaySpeedLimitLayoutX { get; set; }
		float OverlaySpeedLimitLayoutY { get; set; }
		float OverlayReportLayoutX { get; set; }
		float OverlayReportLayoutY { get; set; }
	}
}

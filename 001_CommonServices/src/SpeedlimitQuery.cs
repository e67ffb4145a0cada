namespace CommonServices
{
	/// <summary>
	/// Asks for the speed-limit squares around a point, in integer coordinates.
	/// </summary>
	public class SpeedlimitQuery
	{
		public string DeviceId { get; set; }
		public int Latitude { get; set; }
		public int Longitude { get; set; }
	}
}

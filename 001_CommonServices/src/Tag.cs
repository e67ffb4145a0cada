namespace CommonServices
{
	/// <summary>
	/// Prefixes that tell which part wrote a log line.
	/// </summary>
	public static class Tag
	{
		public const string SpeedcamsManager = "SpeedcamsManager: ";
		public const string ZonesOffline = "ZonesOffline: ";
	}
}

namespace CommonServices
{
	/// <summary>
	/// Where the offline map files are kept in the app's file storage.
	/// </summary>
	public static class Constants
	{
		public const string MapsPath = "maps";
		public const string MapFileExtension = ".map";
	}
}

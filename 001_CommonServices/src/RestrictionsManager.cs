namespace CommonServices
{
	/// <summary>
	/// Told of each distinct time domain of the road restrictions read from the map data. Nothing
	/// in the app reads them back, so it keeps none.
	/// </summary>
	public static class RestrictionsManager
	{
		public static void AddRestrictions(string timeDomain)
		{
		}
	}
}

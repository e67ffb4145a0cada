namespace CommonServices
{
	/// <summary>
	/// Country codes that the services test for.
	/// </summary>
	public static class CountryCodes
	{
		public const string CZE = "CZE";
	}
}

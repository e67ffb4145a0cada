namespace CommonServices
{
	/// <summary>
	/// The offline speedcams database: the file name of the copy shipped with the app.
	/// </summary>
	public static class SQLiteHelper
	{
		public const string DatabaseName = "speedcams.db";
	}
}

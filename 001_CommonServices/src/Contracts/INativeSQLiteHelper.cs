using System.IO;
using SQLite;

namespace Contracts
{
	/// <summary>
	/// A SQLite database file of the app and its shared connection.
	/// </summary>
	public interface INativeSQLiteHelper
	{
		bool IsDatabaseInPlace();
		void SaveDatabase(Stream stream);
		SQLiteConnection GetConnection();
	}
}

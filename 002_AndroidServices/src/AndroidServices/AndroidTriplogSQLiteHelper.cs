/*
 * Opens a triplog.db file in the app's personal folder through a single static SQLite connection.
 * That connection is shared by every instance and kept apart from the speedcams helper's own
 * static connection. The Create flag means the file is made on first use, so no setup step has to
 * come first.
 */
using System;
using System.IO;
using Contracts;
using SQLite;

namespace AndroidServices
{
    public partial class AndroidTriplogSQLiteHelper : INativeSQLiteHelper
    {
        string dbPath;
        public AndroidTriplogSQLiteHelper()
        {
            string personalFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            dbPath = Path.Combine(personalFolder, "triplog.db");
        }

        #region INativeSQLiteHelper implementation

        private static readonly object connLock = new object();
        private static SQLiteConnection conn = null;

        public SQLiteConnection GetConnection()
        {
            if (conn == null)
            {
                lock (connLock)
                {
                    if (conn == null)
                    {
                        // ReadWrite plus FullMutex lets threads that share this one connection
                        // write to it, with access serialized.
                        conn = new SQLiteConnection(dbPath, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex, false);
                    }
                }
            }
            return conn;
        }
        #endregion
    }
}

/*
 * Gives access to a speedcams.db file in the app's personal folder. Callers can check whether it
 * exists, write it from a stream, and get one read-only SQLite connection. The connection is
 * static, so every instance shares it. SaveDatabase is expected to run before the first
 * GetConnection, because the file is opened read-only without the Create flag.
 */
using System;
using System.IO;
using Contracts;
using SQLite;

namespace AndroidServices
{
    public class AndroidSpeedcamsSQLiteHelper : INativeSQLiteHelper
    {
        string dbPath;
        public AndroidSpeedcamsSQLiteHelper()
        {
            string personalFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            dbPath = Path.Combine(personalFolder, "speedcams.db");
        }

        #region INativeSQLiteHelper implementation

        public bool IsDatabaseInPlace()
        {
            return File.Exists(dbPath);
        }

        public void SaveDatabase(Stream stream)
        {
            // File.Create replaces any existing database file with an empty one before copying.
            using (var fs = File.Create(dbPath))
            {
                // Rewinds first, so the whole stream is written even if it was read before; the
                // stream must be seekable.
                stream.Seek(0, System.IO.SeekOrigin.Begin);
                stream.CopyTo(fs);
            }
        }

        private static readonly object connLock = new object();
        private static SQLiteConnection conn = null;

        public SQLiteConnection GetConnection()
        {
            // Double-checked locking means only one connection is ever opened, even when the first
            // calls race.
            if (conn == null)
            {
                lock (connLock)
                {
                    if (conn == null)
                    {
                        conn = new SQLiteConnection(dbPath, SQLiteOpenFlags.ReadOnly | SQLiteOpenFlags.FullMutex, false);
                    }
                }
            }
            return conn;
        }
        #endregion
    }
}

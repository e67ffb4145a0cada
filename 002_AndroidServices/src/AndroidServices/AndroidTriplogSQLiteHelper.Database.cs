using System.IO;

namespace AndroidServices
{
    public partial class AndroidTriplogSQLiteHelper
    {
        #region INativeSQLiteHelper implementation

        public bool IsDatabaseInPlace()
        {
            return File.Exists(dbPath);
        }

        /// <summary>
        /// Overwrites any existing file. The stream must be seekable because it is rewound first,
        /// so the whole stream is copied whatever its position. A connection opened before keeps
        /// the file it opened.
        /// </summary>
        public void SaveDatabase(Stream stream)
        {
            using (var fs = File.Create(dbPath))
            {
                stream.Seek(0, System.IO.SeekOrigin.Begin);
                stream.CopyTo(fs);
            }
        }
        #endregion
    }
}

using System.IO;
using AndroidServices;
using SQLite;
using Xunit;

namespace Tests.AndroidServices
{
    [Collection("Android host")]
    public class SQLiteHelperTests
    {
        private readonly AndroidHost host;

        public SQLiteHelperTests(AndroidHost host)
        {
            this.host = host;
        }

        [Fact]
        public void SpeedcamsDatabaseIsSavedThenOpenedReadOnly()
        {
            var source = Path.Combine(host.Home, "download.db");
            using (var db = new SQLiteConnection(source))
            {
                db.Execute("CREATE TABLE cams (id INTEGER, speed INTEGER)");
                db.Execute("INSERT INTO cams VALUES (?, ?), (?, ?)", 1, 50, 2, 90);
            }
            var helper = new AndroidSpeedcamsSQLiteHelper();
            Assert.False(helper.IsDatabaseInPlace());

            // The stream starts at position 5, yet the queries below work, so SaveDatabase copies
            // the whole stream from its start.
            using (var stream = new MemoryStream(File.ReadAllBytes(source)) { Position = 5 })
                helper.SaveDatabase(stream);

            Assert.True(helper.IsDatabaseInPlace());
            var connection = helper.GetConnection();
            // Every helper instance hands out the same connection.
            Assert.Same(connection, new AndroidSpeedcamsSQLiteHelper().GetConnection());
            Assert.Equal(140, connection.ExecuteScalar<int>("SELECT SUM(speed) FROM cams"));
            // The saved database is opened read-only, so writes throw.
            Assert.Throws<SQLiteException>(() => connection.Execute("DELETE FROM cams WHERE id = ?", 1));
        }
    }
}

using System.IO;
using System.Text;
using System.Threading.Tasks;
using AndroidServices;
using Xunit;

namespace Tests.AndroidServices
{
    /// <summary>
    /// Tests in one xUnit collection share the AndroidHost fixture and never run in parallel, so
    /// any device state a test changes must be set back before it ends.
    /// </summary>
    [Collection("Android host")]
    public class AndroidFileStorageTests
    {
        private readonly AndroidHost host;

        public AndroidFileStorageTests(AndroidHost host)
        {
            this.host = host;
        }

        [Fact]
        public async Task WritesReadsListsAndDeletesUnderItsRoot()
        {
            var storage = new AndroidFileStorage("com.example.storage");
            // The root must lie under the host's home directory, so everything this test writes
            // stays there.
            Assert.StartsWith(host.Home, storage.RootPath);
            Assert.True(storage.IsReady());
            Assert.True(storage.FreeSpace > 0);

            storage.CreateDirectory("maps/cz");
            await storage.WriteAsync("maps/cz/roads.json", new MemoryStream(Encoding.UTF8.GetBytes("{}")));
            await storage.WriteAsync("maps/cz/roads.bin", new MemoryStream(new byte[] { 1 }));

            Assert.True(storage.FileExists("maps/cz/roads.json"));
            using (var reader = new StreamReader(storage.Read("maps/cz/roads.json")))
                Assert.Equal("{}", reader.ReadToEnd());
            // GetFiles searches subdirectories too, returns paths relative to the root and keeps
            // only the given extension, so roads.bin is left out.
            Assert.Equal(new[] { "maps/cz/roads.json" }, storage.GetFiles("maps", ".json"));
            // the extension is matched exactly, case included
            Assert.Empty(storage.GetFiles("maps", ".JSON"));

            storage.DeleteFile("maps/cz/roads.json");
            Assert.False(storage.FileExists("maps/cz/roads.json"));
            storage.DeleteDirectory("maps", true);
            Assert.False(storage.DirectoryExists("maps"));
            // Reading a deleted file throws a subtype of IOException, hence ThrowsAny rather than
            // Throws.
            Assert.ThrowsAny<IOException>(() => storage.Read("maps/cz/roads.json"));
        }
    }
}

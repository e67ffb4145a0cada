using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Locations;
using Android.Views;
using AndroidServices;
using Contracts;
using SpeedcamApp.AndroidComponents;
using Xunit;

namespace Tests.AndroidServices
{
    [Collection("Android host")]
    public class AndroidVideoRecorderTests
    {
        private readonly AndroidHost host;

        public AndroidVideoRecorderTests(AndroidHost host)
        {
            this.host = host;
        }

        [Fact]
        public async Task RecordsALoopSegmentWithItsTrackAndSavesIt()
        {
            var locations = (LocationManager)host.Context.GetSystemService(Context.LocationService);
            var storage = new AndroidFileStorage("com.example.dashcam");
            var geo = new AndroidGeoLocationService(host.Context, null);
            var recorder = new AndroidVideoRecorder(host.Context, storage, geo, new UserSettingsManager(host.Context), new AndroidCrashDetector(host.Context), new NoDriveDetection());
            var messages = new List<BlackboxMessage>();
            recorder.OnBlackboxStatusChange += messages.Add;
            try
            {
                // without a preview surface nothing starts and nothing is reported
                Assert.False(await recorder.StartRecording());
                Assert.Empty(messages);

                await recorder.SetPreviewSurfaceHolder(new PreviewHolder());
                Assert.True(await recorder.StartRecording());
                locations.PushLocation(new Location(LocationManager.GpsProvider) { Latitude = 50.1, Longitude = 14.4, Speed = 20f });
                await recorder.StopRecording();

                Assert.Equal(new[] { BlackboxMessage.RecordingStarted, BlackboxMessage.RecordingStoped }, messages);
                // Loop segments go to Dashcam/Temp under the storage root.
                Assert.Equal(Path.Combine(storage.RootPath, "Dashcam", "Temp"), recorder.LoopPath);
                var segment = Assert.Single(Directory.GetFiles(recorder.LoopPath, "*.mp4"));
                // A segment is named with eight date digits, an underscore and six time digits.
                Assert.Matches(@"^\d{8}_\d{6}\.mp4$", Path.GetFileName(segment));
                // The fix pushed during recording ends up as the last point of the segment's
                // metadata.
                Assert.Equal(50.1, recorder.GetMetadata(segment).Locations.Last().Location.Lat);

                recorder.Save();
                var saved = Path.Combine(recorder.SavePath, Path.GetFileName(segment));
                // Save finishes in the background, so wait at most 50 × 100 ms = 5 s for the
                // metadata file next to the saved video.
                for (int i = 0; i < 50 && !File.Exists(AndroidVideoRecorder.GetMetadataFileName(saved)); i++)
                    await Task.Delay(100);
                Assert.Equal(BlackboxMessage.VideoSaved, messages.Last());
                Assert.True(File.Exists(saved));
                Assert.True(File.Exists(AndroidVideoRecorder.GetMetadataFileName(saved)));
                // Saving moves the segment out, so the loop directory ends up empty.
                Assert.Empty(Directory.GetFiles(recorder.LoopPath));
            }
            finally
            {
                // Runs even when an assertion failed, so no recording or location updates outlive
                // the test.
                await recorder.Destroy();
                geo.DisableLocationUpdates();
            }
        }

        private sealed class PreviewHolder : Java.Lang.Object, ISurfaceHolder
        {
            public Surface Surface { get; } = new Surface();
        }

        /// <summary>
        /// Its event is never raised.
        /// </summary>
        private sealed class NoDriveDetection : IInfoService
        {
            public event OnDriveDetectedHandler OnDriveDetected;
        }
    }
}

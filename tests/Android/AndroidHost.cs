using System;
using System.IO;
using Android.App;
using Android.Content;
using Xunit;

namespace Tests.AndroidServices
{
    /// <summary>
    /// The stand-in device of the Android tests: its storage (the Personal folder, $HOME/Documents)
    /// lies in a fresh temporary folder, and the app's context is set. The tests share the one
    /// device, so they run one after another.
    /// </summary>
    public sealed class AndroidHost : IDisposable
    {
        private readonly string home = Environment.GetEnvironmentVariable("HOME");

        public AndroidHost()
        {
            Home = Path.Combine(Path.GetTempPath(), "speedcam-device-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(Home, "Documents"));
            Environment.SetEnvironmentVariable("HOME", Home);
            Application.Context = new Application();
        }

        public string Home { get; }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("HOME", home);
            try
            {
                Directory.Delete(Home, true);
            }
            catch (IOException)
            {
            }
        }

        public ContextWrapper Context
        {
            get { return (ContextWrapper)Application.Context; }
        }
    }

    [CollectionDefinition("Android host")]
    public class AndroidHostCollection : ICollectionFixture<AndroidHost>
    {
    }
}

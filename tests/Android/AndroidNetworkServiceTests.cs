using System.Collections.Generic;
using Android.Content;
using Android.Net;
using AndroidServices;
using Model;
using Xunit;

namespace Tests.AndroidServices
{
    [Collection("Android host")]
    public class AndroidNetworkServiceTests
    {
        private readonly AndroidHost host;

        public AndroidNetworkServiceTests(AndroidHost host)
        {
            this.host = host;
        }

        [Fact]
        public void ConnectivityBroadcastChangesAccessAndRaisesTheNetworkState()
        {
            var connectivity = (ConnectivityManager)host.Context.GetSystemService(Context.ConnectivityService);
            var service = new AndroidNetworkService(host.Context);
            var states = new List<(bool, bool, NetworkTypeEnum)>();
            service.OnNetworkStateChanged += (connected, roaming, type) => states.Add((connected, roaming, type));
            service.RegisterBroadcastReceiver();
            try
            {
                connectivity.SetActiveNetwork(ConnectivityType.Mobile, true, true);
                Assert.True(service.HasInternetAccess());
                Assert.False(service.HasWifiAccess());

                // with no network at all nothing is raised
                connectivity.SetActiveNetwork(null);
                Assert.False(service.HasInternetAccess());

                connectivity.SetActiveNetwork(ConnectivityType.Wifi);
                Assert.True(service.HasWifiAccess());
                // Only two states are raised: the mobile network as connected and roaming, then
                // Wi-Fi as connected without roaming.
                Assert.Equal(new[] { (true, true, NetworkTypeEnum.MobileNetwork), (true, false, NetworkTypeEnum.Wifi) }, states);
            }
            finally
            {
                // Wi-Fi is restored before unregistering, so later tests in the collection start
                // with a connection.
                connectivity.SetActiveNetwork(ConnectivityType.Wifi);
                service.UnregisterBroadcastReceiver();
            }
        }
    }
}

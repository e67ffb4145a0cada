/*
 * Tracks Android connectivity and reports it to the shared contracts in two ways. The first is an
 * event, raised from OnReceive, with the connected flag, the roaming flag and a Wi-Fi or mobile
 * type. The second is a pair of on-demand checks. The constructor looks up the ConnectivityManager
 * once and stores it, and every method reads that shared field. Events arrive only between
 * RegisterBroadcastReceiver and a later UnregisterBroadcastReceiver on the same context.
 */
using System;

using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Contracts;

namespace AndroidServices
{
    public sealed class AndroidNetworkService : BroadcastReceiver, IAndroidNetworkService, INetworkService
    {

        #region Public Events

        public event NetworkStateHandler OnNetworkStateChanged;
        #endregion

        #region Private Members
        /// <summary>
        /// Not readonly, because HasInternetAccess retries the lookup when this is null.
        /// </summary>
        private ConnectivityManager _connManager;
        private readonly Context context;
        #endregion

        #region Constructor
        public AndroidNetworkService(ContextWrapper context)
        {
            this.context = context; ;
            _connManager = (ConnectivityManager)context.GetSystemService(Context.ConnectivityService);
        }

        #endregion

        #region Broadcast Receiver

        /// <summary>
        /// The intent's contents are ignored and the current active network is read instead. With
        /// no subscriber, or no active network at all, nothing is raised.
        /// </summary>
        public override void OnReceive(Context context, Intent intent)
        {
            var networkInfo = _connManager.ActiveNetworkInfo;

            if (OnNetworkStateChanged != null && networkInfo != null)
            {
                // Only Wi-Fi and mobile networks produce an event. Any other type, such as
                // Ethernet, is dropped without notice.
                switch (networkInfo.Type)
                {
                    case ConnectivityType.Wifi:
                        OnNetworkStateChanged(networkInfo.IsConnected, networkInfo.IsRoaming, Model.NetworkTypeEnum.Wifi);
                        break;
                    case ConnectivityType.Mobile:
                        OnNetworkStateChanged(networkInfo.IsConnected, networkInfo.IsRoaming, Model.NetworkTypeEnum.MobileNetwork);
                        break;
                }
            }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Any exception from the system service is swallowed and reported as no access.
        /// </summary>
        public bool HasInternetAccess()
        {
            try
            {

                if (_connManager == null && context != null)
                {
                    _connManager = (ConnectivityManager)context.GetSystemService(Context.ConnectivityService);
                }

                return (_connManager != null && _connManager.ActiveNetworkInfo != null && _connManager.ActiveNetworkInfo.IsConnected);

            }
            catch {

                return false;

            }

        }

        public bool HasWifiAccess()
        {
            // Ethernet is counted as Wi-Fi here. Unlike HasInternetAccess, a missing manager is
            // not looked up again.
            return (_connManager != null && _connManager.ActiveNetworkInfo != null && _connManager.ActiveNetworkInfo.IsConnected && (_connManager.ActiveNetworkInfo.Type == ConnectivityType.Ethernet || _connManager.ActiveNetworkInfo.Type == ConnectivityType.Wifi));
        }

        public void UnregisterBroadcastReceiver()
        {
            context.UnregisterReceiver(this);
        }

        public void RegisterBroadcastReceiver()
        {
            // Subscribes to the system connectivity-change broadcast, which triggers OnReceive.
            context.RegisterReceiver(this, new IntentFilter(ConnectivityManager.ConnectivityAction));
        }
        #endregion


    }
}

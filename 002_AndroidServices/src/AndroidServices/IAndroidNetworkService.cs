/*
 * Extends the shared network service contract with two Android-specific calls to register and
 * unregister a broadcast receiver.
 */
namespace AndroidServices
{
    public interface IAndroidNetworkService : Contracts.INetworkService
    {
        void UnregisterBroadcastReceiver();
        void RegisterBroadcastReceiver();
    }
}

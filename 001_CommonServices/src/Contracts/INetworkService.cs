namespace Contracts
{
	/// <summary>
	/// State of the network connection.
	/// </summary>
	public interface INetworkService
	{
		event NetworkStateHandler OnNetworkStateChanged;
		bool HasInternetAccess();
		bool HasWifiAccess();
	}
}

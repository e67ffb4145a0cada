using Model;

namespace CommonServices
{
	/// <summary>
	/// Envelope of every API response: the result code, and in subclasses the data.
	/// </summary>
	public class ServiceProxyResponse
	{
		public ResultCode result { get; set; }
	}
}

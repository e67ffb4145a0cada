namespace CommonServices
{
	/// <summary>
	/// Trust of a speedcam's data; 0 means verified by the backend, as offline data is.
	/// </summary>
	public enum SpeedcamTrustEnum : byte
	{
		BackendVerified = 0
	}
}

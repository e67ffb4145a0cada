namespace Contracts
{
	/// <summary>
	/// A clock for measuring intervals.
	/// </summary>
	public interface IClockService
	{
		long ElapsedRealtime { get; }
	}
}

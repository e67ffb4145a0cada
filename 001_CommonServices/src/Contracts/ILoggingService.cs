using System;

namespace Contracts
{
	/// <summary>
	/// Writes the app's log.
	/// </summary>
	public interface ILoggingService
	{
		void Debug(string text);
		void Info(string text);
		void Warn(string text);
		void Error(string text, Exception exception = null);
	}
}

using Contracts;
using Model;

namespace CommonServices
{
	/// <summary>
	/// The tuning values of the services: the app's defaults, kept in the shape of the server's
	/// SpeedcamConfigResult.
	/// </summary>
	public class ConfigurationService : IConfigurationService
	{
		private readonly SpeedcamConfigResult config = new SpeedcamConfigResult
		{
			SpeedcamDownloadInterval = 300,
			AccurancyLimit = 100,
			SpeedlimitSquareGrow = 1000
		};

		public int SpeedcamDownloadInterval
		{
			get { return config.SpeedcamDownloadInterval; }
		}

		public int AccurancyLimit
		{
			get { return config.AccurancyLimit; }
		}

		public int SpeedlimitSquareGrow
		{
			get { return config.SpeedlimitSquareGrow; }
		}
	}
}

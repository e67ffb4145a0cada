using Contracts;
using Model;

namespace CommonServices
{
	/// <summary>
	/// The tuning values of the services, kept as the server's SpeedcamConfigResult. Until the
	/// server sends one, the app's defaults apply.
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

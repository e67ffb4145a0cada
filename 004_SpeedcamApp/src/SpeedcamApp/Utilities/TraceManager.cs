using System;
using System.Threading.Tasks;
using AndroidServices;
using Contracts;

namespace CommonServices
{
    /// <summary>
    /// Sends the e-mail address the user left (for example to extend the trial) to the customer
    /// register, and records in the settings that it was sent.
    /// </summary>
    public class TraceManager
    {
        private readonly INetworkService networkService;
        private readonly IDeviceInfoService deviceInfoService;
        private readonly ILoggingService loggingService;
        private readonly UserSettingsManager userSettings;

        public TraceManager(INetworkService networkService, IDeviceInfoService deviceInfoService, ILoggingService loggingService, UserSettingsManager userSettings)
        {
            this.networkService = networkService;
            this.deviceInfoService = deviceInfoService;
            this.loggingService = loggingService;
            this.userSettings = userSettings;
        }

        /// <summary>
        /// Registers the stored e-mail under the device id. Nothing is sent without an address or
        /// without internet access; a failure is logged and EmailSent stays false, so the address
        /// can be sent again later. True when the register accepted it.
        /// </summary>
        public async Task<bool> SendEmailAsync()
        {
            string email = userSettings.Email;
            if (string.IsNullOrEmpty(email))
            {
                return false;
            }
            if (networkService == null || !networkService.HasInternetAccess())
            {
                return false;
            }
            try
            {
                using (var client = new InfinarioApiHttpClient(deviceInfoService))
                {
                    bool sent = await client.RegisterCustomer(email);
                    if (sent)
                    {
                        userSettings.EmailSent = true;
                    }
                    return sent;
                }
            }
            catch (Exception ex)
            {
                loggingService.Error("TraceManager.SendEmailAsync failed", ex);
                return false;
            }
        }
    }
}

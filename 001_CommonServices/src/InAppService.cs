/*
 * Registers in-app purchases and app clients with a remote API. Each call reads device details
 * from the injected device-info service, fills a request model, sends it through a new
 * SpeedometerApiHttpClient and returns the server's PremiumStateResult. A static table, built once
 * before first use, maps each purchase type to the product id sent to the server. Failures are
 * logged through the logging service and then rethrown to the caller.
 */
namespace CommonServices {
    using A;
    using Contracts;
    using Model;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Utils;
    
    
    /// <summary>
    ///    <para> In app service.</para>
    /// </summary>
    public class InAppService {
        
        /// <summary>
        /// Holds six entries, one per purchase type added by the static constructor; looking up a
        /// type that is not among them makes the indexer in RegisterPurchase throw
        /// KeyNotFoundException, which is then logged and rethrown.
        /// </summary>
        public static readonly Dictionary<InAppPurchaseType, string> InAppProductIds;
        
        private readonly ILoggingService loggingService;
        
        private readonly IDeviceInfoService deviceInfoService;
        
        /// <summary>
        ///    <para> Initializes a new instance of the InAppService class.</para>
        /// </summary>
        /// <param name="loggingService">  Logging service.</param>
        /// <param name="deviceInfoService">  Device info service.</param>
        public InAppService(ILoggingService loggingService, IDeviceInfoService deviceInfoService) {
            this.loggingService = loggingService;
            this.deviceInfoService = deviceInfoService;
        }
        
        /// <summary>
        /// Runs once before the class is first used, so the table is complete before any
        /// RegisterPurchase call reads it; Dictionary.Add throws on a duplicate key, so each
        /// purchase type can be listed only once.
        /// </summary>
        static InAppService() {
            Dictionary<InAppPurchaseType, string> local = new Dictionary<InAppPurchaseType, string>();
            local.Add(InAppPurchaseType.MonthInApp, TH.F(122));
            local.Add(InAppPurchaseType.Sw3m, TH.F(181));
            local.Add(InAppPurchaseType.Sw6m, TH.F(252));
            local.Add(InAppPurchaseType.LifetimeInApp, TH.F(331));
            local.Add(InAppPurchaseType.YearInAppDiscount, TH.F(418));
            local.Add(InAppPurchaseType.YearInApp, TH.F(487));
            InAppProductIds = local;
        }
        /// <summary>
        ///    <para> Registers the purchase.</para>
        /// </summary>
        /// <param name="purchaseType">  Purchase type.</param>
        /// <param name="userId">  User id.</param>
        /// <param name="receipt">  Receipt.</param>
        /// <returns>
        ///    <para> Premium state result.</para>
        /// </returns>
        public async Task<PremiumStateResult> RegisterPurchase(InAppPurchaseType purchaseType, string userId, string receipt) {
            try {
                string userAgent = this.deviceInfoService.DeviceUserAgent;
                // A fresh client is built for every call and carries the device user agent read
                // just above.
                SpeedometerApiHttpClient client = new SpeedometerApiHttpClient(userAgent, false);
                Model.RegisterPurchase request = new Model.RegisterPurchase();
                // The server receives the product id mapped to the purchase type, not the enum
                // value itself.
                request.ProductId = InAppService.InAppProductIds[purchaseType];
                request.DeviceId = this.deviceInfoService.DeviceID;
                request.UserId = userId;
                request.Receipt = receipt;
                request.AppVersion = this.deviceInfoService.AppVersion;
                request.OSType = this.deviceInfoService.OSType;
                return await client.RegisterInAppPurchase(request);
            }
            catch (Exception exception) {
                this.loggingService.Error(TH.F(6395), exception);
                // A bare throw keeps the original stack trace, so the caller still sees the
                // failure after it has been logged.
                throw;
            }
        }
        
        /// <summary>
        ///    <para> Registers the client.</para>
        /// </summary>
        /// <param name="userId">  User id.</param>
        /// <returns>
        ///    <para> Premium state result.</para>
        /// </returns>
        public async Task<PremiumStateResult> RegisterClient(string userId) {
            try {
                string userAgent = this.deviceInfoService.DeviceUserAgent;
                SpeedometerApiHttpClient client = new SpeedometerApiHttpClient(userAgent, false);
                Model.RegisterClient request = new Model.RegisterClient();
                request.DeviceId = this.deviceInfoService.DeviceID;
                request.UserId = userId;
                // Unlike a purchase, a client registration sends only the device id and the user
                // id.
                return await client.RegisterInAppClient(request);
            }
            catch (Exception exception) {
                this.loggingService.Error(TH.F(6468), exception);
                throw;
            }
        }
    }
}

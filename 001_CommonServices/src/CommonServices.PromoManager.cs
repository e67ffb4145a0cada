/*
 * Fetches a promo for a product from the API client and hides promos the user has already seen.
 * Seen ids are tracked as a comma-separated string in user settings: GetPromo reads that string
 * and MarkPromoVisited appends to it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Contracts;

namespace CommonServices
{
    public class PromoManager
    {
        private IDeviceInfoService deviceInfoService;

        private IUserSettingsManager userSettingsManager;

        private INetworkService networkService;

        public PromoManager(IDeviceInfoService deviceInfoService, INetworkService networkService, IUserSettingsManager userSettingsManager)
        {
            this.deviceInfoService = deviceInfoService;
            this.userSettingsManager = userSettingsManager;
            this.networkService = networkService;
        }

        /// <summary>
        /// Returns null when offline, when the response is not Ok or has no data, when the promo id
        /// is already visited, or when any exception occurs, since the catch swallows it.
        /// </summary>
        public async Task<PromoResponseData> GetPromo(string productId)
        {
            if (!networkService.HasInternetAccess())
            {
                return null;
            }
            PromoQuery query = new PromoQuery
            {
                DeviceId = deviceInfoService.DeviceID,
                AppVersion = deviceInfoService.AppVersion,
                OSType = deviceInfoService.OSType,
                OsVersion = deviceInfoService.OsVersion,
                Lang = userSettingsManager.Language,
                PremiumProduct = productId
            };
            try
            {
                string deviceUserAgent = deviceInfoService.DeviceUserAgent;
                PromoResponse responce = await new SpeedometerApiHttpClient(deviceUserAgent, useGzip: false).GetHtmlPromo(query);
                if (responce.result == Model.ResultCode.Ok && responce.data != null)
                {
                    // The id is compared as its decimal string, so 12 does not match 123.
                    List<string> visitedPromos = userSettingsManager.VisitedPromos.Split(',').ToList();
                    if (!visitedPromos.Contains(responce.data.Id.ToString()))
                    {
                        return responce.data;
                    }
                }
            }
            catch
            {
            }
            return null;
        }

        public void MarkPromoVisited(int id)
        {
            string visitedPromos = userSettingsManager.VisitedPromos;
            char[] separator = new char[1]
            {
                ','
            };
            // Splitting an empty string gives one empty entry, which stays in the list and is
            // joined back in.
            List<string> list = visitedPromos.Split(separator).ToList();
            // Already visited ids are ignored, so the setting is written only when it changes.
            if (!list.Contains(id.ToString()))
            {
                list.Add(id.ToString());
                userSettingsManager.VisitedPromos = string.Join(A.TH.F(1029), list);
            }
        }
    }
}

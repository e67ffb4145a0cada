/*
 * Carries the request fields for a promo lookup; GetPromo fills every property from device info,
 * the user's language and the requested product before passing the query to the API client.
 */
using Model;

namespace CommonServices
{
    public class PromoQuery
    {
        private string deviceId;

        /// <summary>
        /// Set from the device info service's OS type in GetPromo, as are the device id and both
        /// version strings.
        /// </summary>
        private OSType osType;

        private string lang;

        private string appVersion;

        private string osVersion;

        /// <summary>
        /// Holds the product id given to GetPromo, unchanged and unchecked.
        /// </summary>
        private string premiumProduct;

        public string DeviceId
        {
            get
            {
                return deviceId;
            }
            set
            {
                deviceId = value;
            }
        }

        public OSType OSType
        {
            get
            {
                return osType;
            }
            set
            {
                osType = value;
            }
        }

        /// <summary>
        /// The language comes from the user settings, not from the device.
        /// </summary>
        public string Lang
        {
            get
            {
                return lang;
            }
            set
            {
                lang = value;
            }
        }

        public string AppVersion
        {
            get
            {
                return appVersion;
            }
            set
            {
                appVersion = value;
            }
        }

        public string OsVersion
        {
            get
            {
                return osVersion;
            }
            set
            {
                osVersion = value;
            }
        }

        public string PremiumProduct
        {
            get
            {
                return premiumProduct;
            }
            set
            {
                premiumProduct = value;
            }
        }
    }
}

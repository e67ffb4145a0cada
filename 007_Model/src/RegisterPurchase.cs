/*
 * Holds the product id, device id, user id, receipt, app version and OS type of a purchase
 * registration as plain settable values, created empty and filled through setters. Nothing is
 * validated, and unset strings stay null.
 */
namespace Model
{
    public class RegisterPurchase
    {
        private string productId;
        private string deviceId;
        private string userId;
        /// <summary>
        /// Kept exactly as the given string, with no parsing or checking.
        /// </summary>
        private string receipt;
        private string appVersion;
        /// <summary>
        /// Holds the zero value of OSType until it is set.
        /// </summary>
        private OSType osType;

        public RegisterPurchase()
        {
        }

        public string ProductId
        {
            get
            {
                return productId;
            }
            set
            {
                productId = value;
            }
        }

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

        public string UserId
        {
            get
            {
                return userId;
            }
            set
            {
                userId = value;
            }
        }

        public string Receipt
        {
            get
            {
                return receipt;
            }
            set
            {
                receipt = value;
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
    }
}

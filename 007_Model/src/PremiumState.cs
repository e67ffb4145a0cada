/*
 * Holds one settable device id string, which stays null until assigned.
 */
namespace Model
{
    public class PremiumState
    {
        private string deviceId;

        public PremiumState()
        {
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
    }
}

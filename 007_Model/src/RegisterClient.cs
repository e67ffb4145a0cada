/*
 * Holds a device id and a user id as settable strings, created empty and filled through setters;
 * neither value is checked or required.
 */
namespace Model
{
    public class RegisterClient
    {
        private string deviceId;
        private string userId;

        public RegisterClient()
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
    }
}

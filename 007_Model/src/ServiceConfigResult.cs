/*
 * Pairs an integer result code with a SpeedcamConfigResult payload; it has the same shape as
 * PremiumStateProxyResult with a different payload type.
 */
namespace Model
{
    public class ServiceConfigResult
    {
        private int resultCode;
        private SpeedcamConfigResult resultData;

        public ServiceConfigResult()
        {
        }

        /// <summary>
        /// Stored as given; this class attaches no meaning to any code.
        /// </summary>
        public int result
        {
            get
            {
                return resultCode;
            }
            set
            {
                resultCode = value;
            }
        }

        public SpeedcamConfigResult data
        {
            get
            {
                return resultData;
            }
            set
            {
                resultData = value;
            }
        }
    }
}

/*
 * Pairs an integer result code with a PremiumStateResult payload, both plain settable values.
 */
namespace Model
{
    public class PremiumStateProxyResult
    {
        private int resultCode;
        private PremiumStateResult resultData;

        public PremiumStateProxyResult()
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

        /// <summary>
        /// May stay null; nothing here ties its presence to the code.
        /// </summary>
        public PremiumStateResult data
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

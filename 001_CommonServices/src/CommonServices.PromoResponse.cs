/*
 * Wraps a promo payload in data; GetPromo checks the result from the base type and uses data only
 * when that result is Ok.
 */
namespace CommonServices
{
    public class PromoResponse : ServiceProxyResponse
    {
        private PromoResponseData responseData;

        public PromoResponseData data
        {
            get
            {
                return responseData;
            }
            set
            {
                responseData = value;
            }
        }
    }
}

/*
 * Holds one promo. Its Id is compared as text against the comma-separated visited list and
 * recorded by MarkPromoVisited, and its Url is passed through unchanged.
 */
namespace CommonServices
{
    public class PromoResponseData
    {
        private int id;

        private string url;

        public int Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        public string Url
        {
            get
            {
                return url;
            }
            set
            {
                url = value;
            }
        }
    }
}

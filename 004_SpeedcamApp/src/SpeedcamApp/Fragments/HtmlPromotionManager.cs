using System.Threading.Tasks;
using Android.Content;
using Android.Webkit;

namespace SpeedcamApp.Fragments
{
    /// <summary>
    /// The web view of an HTML promo. TryShow loads the promo's page; HtmlPromoFragment shows
    /// the view once it has loaded.
    /// </summary>
    public class HtmlPromotionManager : WebView
    {
        public HtmlPromotionManager(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Completes with true when the page has loaded, false when loading failed.
        /// </summary>
        public Task<bool> TryShow(string url)
        {
            var loaded = new TaskCompletionSource<bool>();
            SetWebViewClient(new PromoWebViewClient(loaded));
            LoadUrl(url);
            return loaded.Task;
        }

        private class PromoWebViewClient : WebViewClient
        {
            private readonly TaskCompletionSource<bool> loaded;

            public PromoWebViewClient(TaskCompletionSource<bool> loaded)
            {
                this.loaded = loaded;
            }

            public override void OnPageFinished(WebView view, string url)
            {
                loaded.TrySetResult(true);
            }

            public override void OnReceivedError(WebView view, ClientError errorCode, string description, string failingUrl)
            {
                loaded.TrySetResult(false);
            }
        }
    }
}

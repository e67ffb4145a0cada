// Stand-in for Mono.Android: Android.Webkit (WebView, WebViewClient, WebSettings). The stand-in device has
// no web engine: a page load fails at once (OnReceivedError, then OnPageFinished, as Android reports a
// failed load) and nothing is shown.
using Android.Content;
using Android.Views;

namespace Android.Webkit
{
	public enum CacheModes
	{
		Default = -1,
		NoCache = 2
	}

	public enum ClientError
	{
		Unknown = -1
	}

	public class WebSettings : Java.Lang.Object
	{
		internal WebSettings()
		{
		}

		public CacheModes CacheMode { get; set; } = CacheModes.Default;
	}

	public class WebViewClient : Java.Lang.Object
	{
		public virtual bool ShouldOverrideUrlLoading(WebView view, string url)
		{
			return false;
		}

		public virtual void OnPageFinished(WebView view, string url)
		{
		}

		public virtual void OnReceivedError(WebView view, [Android.Runtime.GeneratedEnum] ClientError errorCode, string description, string failingUrl)
		{
		}
	}

	public class WebView : ViewGroup
	{
		private WebViewClient client = new WebViewClient();

		public WebView(Context context) : base(context)
		{
		}

		public WebSettings Settings { get; } = new WebSettings();

		public void ClearCache(bool includeDiskFiles)
		{
		}

		public void SetWebViewClient(WebViewClient client)
		{
			this.client = client ?? new WebViewClient();
		}

		public void LoadUrl(string url)
		{
			client.OnReceivedError(this, ClientError.Unknown, "The device has no web engine", url);
			client.OnPageFinished(this, url);
		}
	}
}

/*
 * Wraps an Android WebView so a page load can be awaited as a Task, and sends taps on in-page
 * links to app screens. The web view turns caching off and attaches a custom client. LoadUrl2
 * creates a fresh TaskCompletionSource, listens to the client's PageLoaded event and starts the
 * load. The client raises PageLoaded with true when a page finishes and with false on a load
 * error, and that value completes the pending task. Navigation is intercepted: known speedcamapp.*
 * strings open premium, widget or dashboard screens on the main activity, and anything else is
 * passed to another app.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Java.Net;
using Object = Java.Lang.Object;

namespace AndroidServices
{
	class AndroidWebview : Android.Webkit.WebView
	{

		private Android.Webkit.WebViewClient mWebClient;
		private TaskCompletionSource<bool> mTask;


		public AndroidWebview(SpeedcamApp.Activities.MainActivity context)
			: base(context)
		{
			// Clearing the cache and also setting NoCache makes every load come from the network
			// rather than from a stored copy.
			ClearCache(true);

			Settings.CacheMode = Android.Webkit.CacheModes.NoCache;

			// The client keeps the activity so that its navigation handler can switch fragments on
			// it.
			mWebClient = new AndroidWebViewClient(context);

			SetWebViewClient(mWebClient);

		}

		public Task<bool> LoadUrl2(string url)
		{
			var androidWebViewClient = mWebClient as AndroidWebViewClient;

			// Each call replaces mTask, so ProcessRequest completes the task that belongs to the
			// latest load.
			mTask = new TaskCompletionSource<bool>();
			androidWebViewClient.PageLoaded += ProcessRequest;

			LoadUrl(url);

			return mTask.Task;
		}

		void ProcessRequest(string url, bool success)
		{
			// TrySetResult ignores every call after the first, so if both an error and a finish
			// are reported, whichever arrives first decides the result.
			mTask?.TrySetResult(success);
		}

	}

	class AndroidWebViewClient : Android.Webkit.WebViewClient
	{
		public delegate void PageLoadFinished(string url, bool success);

		private Activity mActivity;


		public event PageLoadFinished PageLoaded;

		public AndroidWebViewClient(Activity activity)
		{
			mActivity = activity;
		}

		public override void OnPageFinished(Android.Webkit.WebView view, string url)
		{
			base.OnPageFinished(view, url);
			// The url is passed along, but ProcessRequest uses only the success flag.
			PageLoaded?.Invoke(url, true);
		}

		public override void OnReceivedError(Android.Webkit.WebView view, Android.Webkit.ClientError errorCode, string description, string failingUrl)
		{
			base.OnReceivedError(view, errorCode, description, failingUrl);
			PageLoaded?.Invoke(failingUrl, false);
		}



		/// <summary>
		/// Returning true for every URL means the WebView never navigates by itself. Each case
		/// first pops the top back-stack entry and then shows the requested screen. The
		/// buy-premium-* cases pass the teaser screen to open, and plain buy-premium uses
		/// ShowPremiumFragment's default.
		/// </summary>
		public override bool ShouldOverrideUrlLoading(Android.Webkit.WebView view, string url)
		{
			var activity = mActivity as SpeedcamApp.Activities.MainActivity;

			switch (url)
			{
				case "speedcamapp.buy-premium":
					activity.FragmentManager.PopBackStackImmediate();
					activity.ShowPremiumFragment();
					break;
				case "speedcamapp.buy-premium-hud":
					activity.FragmentManager.PopBackStackImmediate();
					activity.ShowPremiumFragment(SpeedcamApp.AndroidComponents.Teaser.TeaserScreenEnum.HUD);
					break;
				case "speedcamapp.buy-premium-blackbox":
					activity.FragmentManager.PopBackStackImmediate();
					activity.ShowPremiumFragment(SpeedcamApp.AndroidComponents.Teaser.TeaserScreenEnum.Blackbox);
					break;
				case "speedcamapp.buy-premium-overlay":
					activity.FragmentManager.PopBackStackImmediate();
					activity.ShowPremiumFragment(SpeedcamApp.AndroidComponents.Teaser.TeaserScreenEnum.Overlay);
					break;
				case "speedcamapp.buy-premium-speedcams":
					activity.FragmentManager.PopBackStackImmediate();
					activity.ShowPremiumFragment(SpeedcamApp.AndroidComponents.Teaser.TeaserScreenEnum.SpeedCameras);
					break;
				case "speedcamapp.buy-premium-speedlimits":
					activity.FragmentManager.PopBackStackImmediate();
					activity.ShowPremiumFragment(SpeedcamApp.AndroidComponents.Teaser.TeaserScreenEnum.Speedlimits);
					break;
				case "speedcamapp.buy-premium-tts":
					activity.FragmentManager.PopBackStackImmediate();
					activity.ShowPremiumFragment(SpeedcamApp.AndroidComponents.Teaser.TeaserScreenEnum.TTS);
					break;
				case "speedcamapp.buy-premium-widget":
					activity.FragmentManager.PopBackStackImmediate();
					activity.ShowWidgetSettings();
					break;
				case "speedcamapp.premium-back":
					activity.FragmentManager.PopBackStackImmediate();
					activity.ShowDashboard(true);
					break;
				default:
					// Any other URL, including ordinary web links, is sent out as an ACTION_VIEW
					// intent so the system picks an app to open it.
					activity.FragmentManager.PopBackStackImmediate();
					var intent = new Intent(Intent.ActionView);
					intent = intent.SetData(Android.Net.Uri.Parse(url));
					mActivity.StartActivity(intent);
					break;
			}

			return true;
		}

	}
}

using Android.Content;
using Model;
using Android.App;
using XF = A.XF;

namespace SpeedcamApp.Fragments
{
	/// <summary>
	/// Broadcast receiver for the Route changed event
	/// </summary>
	[IntentFilter(new[] { "com.cyradex.speedcamapp.routechanged" })]
	[BroadcastReceiver(Enabled = true)]
	public class RouteBroadcastReceiver : BroadcastReceiver
	{
		#region Public Events

		// Raised with the parsed route when a route change broadcast carries route data.
		public event RouteChangedChangedDelegate OnRouteChanged;

		#endregion

		#region Public Methods

		/// <summary>
		/// When the route has been changed, this event is called
		/// </summary>
		public override void OnReceive(Context context, Intent intent)
		{
			// With no subscriber the broadcast is ignored, and the data is never parsed.
			if (OnRouteChanged != null)
			{
				if (intent.HasExtra(XF.K(17585)))
				{
					var json = intent.GetStringExtra(XF.K(17585));

					// A missing, empty or whitespace payload raises no event.
					if (!string.IsNullOrWhiteSpace(json))
					{
						var route = Widget.RouteInfo.CreateFromJson(json);
						OnRouteChanged(route);
					}
				}
			}
		}

		#endregion
	}
}

/*
 * Relays the widget refresh broadcast to subscribers of its ActionReceived event.
 */
using System;
using Android.Appwidget;
using Android.Content;
using Android.Widget;
using Android.Graphics;
using Android.Media;
using Android.Content.Res;
using Android.App;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using A;

namespace SpeedcamApp.Widget
{
	internal class WidgetActionReceiver : BroadcastReceiver
	{
        public event ActionReceivedHandler ActionReceived;

		public override void OnReceive(Context context, Intent intent)
		{
			// Any other action, or no subscriber, is silently ignored.
			if (intent.Action == GE.BroadcastActions.WidgetRefresh && ActionReceived != null)
                ActionReceived();
		}
	}
}

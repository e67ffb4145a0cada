// Stand-in for the GCM Client component (Gcm.Client). A push message arrives as the host's broadcast
// "com.google.android.c2dm.intent.RECEIVE" (its extras are the message's data): the host hands it to the
// app's GcmBroadcastReceiverBase<T> (found by its [IntentFilter]), which starts the GcmServiceBase T with
// the intent; the service hands it to OnMessage. A "com.google.android.c2dm.intent.REGISTRATION" broadcast
// goes to OnRegistered ("registration_id"), OnUnRegistered ("unregistered") or OnError ("error").
using System;
using Android.App;
using Android.Content;
using Android.OS;

namespace Gcm.Client
{
	public abstract class GcmBroadcastReceiverBase<TService> : BroadcastReceiver where TService : GcmServiceBase
	{
		/// <summary>Starts the service with the broadcast's action and extras.</summary>
		public override void OnReceive(Context context, Intent intent)
		{
			var serviceIntent = new Intent(context, typeof(TService));
			serviceIntent.SetAction(intent.Action);
			if (intent.Extras != null)
				serviceIntent.PutExtras(intent.Extras);
			context.StartService(serviceIntent);
		}
	}

	/// <summary>Handles each intent it is started with, then stops, as an IntentService does.</summary>
	public abstract class GcmServiceBase : Service
	{
		internal const string ActionMessage = "com.google.android.c2dm.intent.RECEIVE";
		internal const string ActionRegistration = "com.google.android.c2dm.intent.REGISTRATION";

		protected GcmServiceBase(params string[] senderIds)
		{
		}

		protected abstract void OnMessage(Context context, Intent intent);
		protected abstract void OnError(Context context, string errorId);
		protected abstract void OnRegistered(Context context, string registrationId);
		protected abstract void OnUnRegistered(Context context, string registrationId);

		protected virtual bool OnRecoverableError(Context context, string errorId)
		{
			return true;
		}

		public override IBinder OnBind(Intent intent)
		{
			return null;
		}

		public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
		{
			try
			{
				Handle(intent);
			}
			finally
			{
				StopSelf();
			}
			return StartCommandResult.NotSticky;
		}

		private void Handle(Intent intent)
		{
			var context = ApplicationContext;
			switch (intent?.Action)
			{
				case ActionMessage:
					OnMessage(context, intent);
					break;
				case ActionRegistration:
					var error = intent.GetStringExtra("error");
					if (error != null)
					{
						if (error == "SERVICE_NOT_AVAILABLE")
							OnRecoverableError(context, error);
						else
							OnError(context, error);
					}
					else if (intent.GetStringExtra("unregistered") is string unregistered)
						OnUnRegistered(context, unregistered);
					else if (intent.GetStringExtra("registration_id") is string registrationId)
						OnRegistered(context, registrationId);
					break;
			}
		}
	}

	/// <summary>The component's own resource ids; the app's designer sets them (UpdateIdValues).</summary>
	public partial class Resource
	{
		public partial class String
		{
			public static int library_name = 0;

			private String()
			{
			}
		}

		private Resource()
		{
		}
	}
}

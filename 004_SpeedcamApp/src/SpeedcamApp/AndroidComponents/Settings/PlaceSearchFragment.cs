/*
 * Lets the user search for a place and save it as home, work or favorite, with the type chosen by
 * the fragment tag. OnCreate builds the adapter from the last known location and builds a Google
 * API client for the Places APIs. OnStart connects the client, and OnConnected hands it to the
 * adapter, which is what lets typed text reach the Places service; OnStop takes it back and
 * disconnects. Picking a suggestion stores the place through a PlaceDataProvider content provider
 * call, refreshes place widgets and leaves the screen. A suspended or failed connection, or no
 * internet on resume, shows a warning dialog.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using SpeedcamApp.Widget;
using Model;
using Android.Content;
using Android.Gms.Common.Apis;
using Android.Gms.Common;
using Android.App;
using SpeedcamApp.Fragments;
using Android.Runtime;
using Java.Lang;
using Android.Gms.Location.Places;
using SpeedcamApp.Activities;
namespace SpeedcamApp.AndroidComponents.Settings
{
    public class PlaceSearchFragment : BaseFragment, IGoogleApiClientConnectionCallbacks, IGoogleApiClientOnConnectionFailedListener
    {
        /// <summary>
        /// The tag the fragment is added under selects both the title and the saved place type. Any
        /// other tag saves a favorite and leaves the title unchanged.
        /// </summary>
        public const string HomeFragmentTag = "HOME_PLACE_SEARCH_FRAGMENT";
        public const string WorkFragmentTag = "WORK_PLACE_sSEARCH_FRAGMENT";

        IGoogleApiClient googleApiClient;
        PlaceAdapter adapter;

        public PlaceSearchFragment() : base() { }
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Location stays null when the service is not ready, so the adapter falls back to its
            // fixed search box.
            Model.GpsLocation loc = null;
            if (MainService.Ready)
            {
                if (MainService.Instance.GeoLocationService != null)
                    loc = MainService.Instance.GeoLocationService.GetLastKnownLocation();

            }
            adapter = new PlaceAdapter(Activity, loc);

            GoogleApiClientBuilder googleApiClientBuilder = new GoogleApiClientBuilder(Activity);
            googleApiClientBuilder.AddApi(Android.Gms.Location.Places.Places.GEO_DATA_API);
            googleApiClientBuilder.AddApi(Android.Gms.Location.Places.Places.PLACE_DETECTION_API);
            googleApiClientBuilder.AddConnectionCallbacks(this);
            googleApiClientBuilder.AddOnConnectionFailedListener(this);
            // The client is built here but is not connected until OnStart.
            googleApiClient = googleApiClientBuilder.Build();

			switch (Tag)
            {
                case HomeFragmentTag:
                    this.Activity.SetTitle(Resource.String.home);
                    break;
                case WorkFragmentTag:
                    this.Activity.SetTitle(Resource.String.work);
                    break;
            }

            if (Activity.ActionBar != null)
            {
                Activity.ActionBar.Show();
            }
            // Lets OnOptionsItemSelected receive the action bar home button.
            SetHasOptionsMenu(true);
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // The action bar home button behaves like the back button.
                case Android.Resource.Id.Home:
					Activity.OnBackPressed();
                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
			// Inflate the layout for this fragment
            var view = inflater.Inflate(Resource.Layout.place_new_location_layout, null);
			// The using block disposes only the managed wrapper; the view stays in the inflated
			// layout with the adapter and handlers set.
			using (var AutoCompleteTextView = view.FindViewById<AutoCompleteTextView>(Resource.Id.autocompleteTextView))
			{
				AutoCompleteTextView.SetDropDownBackgroundResource(Android.Resource.Drawable.EditboxDropdownDarkFrame);
				AutoCompleteTextView.Adapter = adapter;
				AutoCompleteTextView.ItemClick += AutocompleteItemClick;
				// When the field loses focus the soft keyboard is hidden, using a fresh lookup of
				// the field from the inflated view.
				AutoCompleteTextView.FocusChange += (sender, e) =>
				{
					if (!e.HasFocus)
					{
						var inputMethodManager = (Android.Views.InputMethods.InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
						using (var autoCompleteTextView = view.FindViewById<AutoCompleteTextView>(Resource.Id.autocompleteTextView))
						{
							inputMethodManager.HideSoftInputFromWindow(autoCompleteTextView.WindowToken, 0);
						}
					}
				};
				// Focuses the field and forces the keyboard open so typing can start at once.
				AutoCompleteTextView.RequestFocus();
				var imm = (Android.Views.InputMethods.InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
				imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Forced, Android.Views.InputMethods.HideSoftInputFlags.None);
			}
            return view;
        }
        public override void OnStart()
        {
            base.OnStart();
            if (googleApiClient != null)
                googleApiClient.Connect();
        }
        /// <summary>
        /// Clearing the adapter's client before disconnecting makes later filter calls return early
        /// instead of querying a disconnected client.
        /// </summary>
        public override void OnStop()
        {
            if (googleApiClient != null)
            {
                if (googleApiClient.IsConnected)
                {
                    if(adapter!=null)
                        adapter.GoogleApiClient = null;
                    googleApiClient.Disconnect();
                }
            }
            base.OnStop();
        }
        public override void OnResume()
        {
            base.OnResume();
			//If we are logged in, but there is no internet, ask for connection
			if (MainService.Ready && ((MainService.Instance.NetworkService == null) || MainService.Instance.NetworkService.HasInternetAccess() == false))
			{
				// The dialog only informs: OK does nothing and the screen stays open.
				AlertDialog.Builder alertbuilder = new AlertDialog.Builder(Activity).SetIcon(Resource.Drawable.warning).SetTitle(Resources.GetString(Resource.String.attention)).SetMessage(Resources.GetString(Resource.String.this_feature_requires_internet)).SetCancelable(true);
				alertbuilder.SetPositiveButton(Resources.GetString(Resource.String.ok), (sender, eia) => { });
				AlertDialog alert = alertbuilder.Create();
				alert.Show();
			}
        }

        /// <summary>
        /// Id and description come from the chosen suggestion; the place type follows the fragment
        /// tag, defaulting to favorite.
        /// </summary>
        private void AutocompleteItemClick(object sender, AdapterView.ItemClickEventArgs item)
        {
            PlaceItem prediction = adapter.GetItem(item.Position);
            PlaceType type;

            switch (Tag)
            {
                case HomeFragmentTag:
                    type = PlaceType.Home;
                    break;
                case WorkFragmentTag:
                    type = PlaceType.Work;
                    break;
                default:
                    type = PlaceType.Favorite;
                    break;

            }

            Bundle arg = new Bundle();
            arg.PutString(PlaceDataProvider.ExtraPlaceIdKey, prediction.Id);
            arg.PutString(PlaceDataProvider.ExtraPlaceDescKey, prediction.Description);
            arg.PutInt(PlaceDataProvider.ExtraPlaceTypeKey, (int)type);
            // The place id is passed as the call argument and again in the bundle, alongside the
            // description and the numeric type.
            Activity.ContentResolver.Call(PlaceDataProvider.ContentUri, PlaceDataProvider.AddPlaceMethod, prediction.Id, arg);
            // Refreshes all place widgets, then the widget for this place id.
            PlaceWidgetUpdater.UpdateAll(Application.Context);
            PlaceWidgetUpdater.UpdatePlace(Application.Context, prediction.Id, null);
            Activity.OnBackPressed();
        }

        /// <summary>
        /// From here on the adapter holds a connected client, and typed text starts producing
        /// queries.
        /// </summary>
        public void OnConnected(Android.OS.Bundle p0)
        {
            if(adapter != null)
                adapter.GoogleApiClient = googleApiClient;
        }

        public void OnConnectionSuspended(int p0)
        {
			AlertDialog.Builder alertbuilder = new AlertDialog.Builder(Activity).SetIcon(Resource.Drawable.warning).SetTitle(Resources.GetString(Resource.String.attention)).SetMessage(Resources.GetString(Resource.String.connection_lost)).SetCancelable(true);
			alertbuilder.SetPositiveButton(Resources.GetString(Resource.String.ok), (sender, eia) => { });
			AlertDialog alert = alertbuilder.Create();
			alert.Show();
		}

        /// <summary>
        /// Shows the same connection-lost message as a suspended connection. If OnConnected never
        /// ran, the adapter has no client and typing produces no suggestions.
        /// </summary>
        public void OnConnectionFailed(ConnectionResult p0)
        {
			AlertDialog.Builder alertbuilder = new AlertDialog.Builder(Activity).SetIcon(Resource.Drawable.warning).SetTitle(Resources.GetString(Resource.String.attention)).SetMessage(Resources.GetString(Resource.String.connection_lost)).SetCancelable(true);
			alertbuilder.SetPositiveButton(Resources.GetString(Resource.String.ok), (sender, eia) => { });
			AlertDialog alert = alertbuilder.Create();
			alert.Show();
		}
    }
}

/*
 * Supplies place-name suggestions to an autocomplete field by querying the Google Places
 * autocomplete API. Typed text goes to PlaceFilter, which passes it to
 * PlaceAdapter.PerformFiltering. That starts an asynchronous prediction request limited to a box
 * around the last known location. The adapter itself receives the reply in OnResult, where it
 * replaces its items with PlaceItem entries built from each prediction's place id and description.
 * No query is sent until a caller sets GoogleApiClient to a connected client; until then typing
 * changes nothing.
 */
using Android.Content;
using Android.Gms.Common.Apis;
using Android.Gms.Location.Places;
using Android.Views;
using Android.Widget;
using Java.Lang;
using System;
using Java.Util.Concurrent;
using Android.Runtime;

namespace SpeedcamApp.AndroidComponents.Settings
{
    /// <summary>
    /// Pairs a Places place id with its display text. ToString returns the description, so widgets
    /// that format items with ToString show the readable name.
    /// </summary>
    public class PlaceItem : Java.Lang.Object
    {
        public string Description;
        private string id;
        public PlaceItem(string id, string description)
        {
            Id = id;
            Description = description;
        }

        public string Id
        {
            get { return id; }
            private set { id = value; }
        }

        public override string ToString()
        {
            return Description;
        }
    }


    public class PlaceAdapter : ArrayAdapter<PlaceItem>, IResultCallback
    {
        public IGoogleApiClient GoogleApiClient;
        private readonly Filter filter;
        /// <summary>
        /// JNI method ids for AutocompletePrediction.getPlaceId and getDescription. They are looked
        /// up once in the constructor, and OnResult uses them to read each prediction through raw
        /// JNI calls.
        /// </summary>
        private readonly IntPtr getPlaceIdMethodId, getDescriptionMethodId;
        private Model.GpsLocation lastKnownLocation;
        /// <summary>
        /// Handle of the latest request; each new query overwrites it.
        /// </summary>
        private IPendingResult pendingQuery;
        /// <summary>
        /// Resource id 0 is passed because GetView inflates its own row layout.
        /// </summary>
        public PlaceAdapter(Context context, Model.GpsLocation location) : base(context, 0)
        {
            filter = new PlaceFilter(this);
            lastKnownLocation = location;

            var getMethodsClass = JNIEnv.FindClass("com/google/android/gms/location/places/AutocompletePrediction");
            getPlaceIdMethodId = JNIEnv.GetMethodID(getMethodsClass, "getPlaceId", "()Ljava/lang/String;");
            getDescriptionMethodId = JNIEnv.GetMethodID(getMethodsClass, "getDescription", "()Ljava/lang/String;");

        }

        /// <summary>
        /// A new row inflates the platform single-line layout and stores a holder under the
        /// imageview tag key. A recycled row reads that holder back, so FindViewById runs only once
        /// per row.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            MyViewClass holder;

            if (convertView == null)
            {
                holder = new MyViewClass();
                convertView = LayoutInflater.From(this.Context).Inflate(Android.Resource.Layout.SimpleListItem1, parent, false);
                holder.Title = convertView.FindViewById<TextView>(Android.Resource.Id.Text1);
                convertView.SetTag(Resource.Id.imageview, holder);
            }
            else
            {
                holder = (MyViewClass)convertView.GetTag(Resource.Id.imageview);
            }

            holder.Title.Text = GetItem(position).Description;

            return convertView;
        }

        public override Filter Filter
        {
            get { return filter; }
        }

        /// <summary>
        /// Returns without changes when no connected client is set, so the list keeps its current
        /// items. A null query empties the list.
        /// </summary>
        public void PerformFiltering(ICharSequence query)
        {
            if (GoogleApiClient == null || !GoogleApiClient.IsConnected)
            {
                return;
            }

            if (query == null)
            {
                Clear();
            }
            else
            {
                PerformQuery(query.ToString());
            }
        }

        private void PerformQuery(string query)
        {
            Android.Gms.Maps.Model.LatLngBounds boundsViewport;
            // With a valid location, the search box reaches one degree of latitude and longitude
            // each way. For example, at 48, 16 the box spans 47, 15 to 49, 17.
            if (lastKnownLocation != null && lastKnownLocation.IsValid())
            {
                boundsViewport = new Android.Gms.Maps.Model.LatLngBounds(
                    new Android.Gms.Maps.Model.LatLng(lastKnownLocation.Lat - 1, lastKnownLocation.Lon - 1),
                    new Android.Gms.Maps.Model.LatLng(lastKnownLocation.Lat + 1, lastKnownLocation.Lon + 1));

            }
            else
            {
                //hard coded for Europe
                boundsViewport = new Android.Gms.Maps.Model.LatLngBounds(
                new Android.Gms.Maps.Model.LatLng(45, 15),
                new Android.Gms.Maps.Model.LatLng(50, 20));
            }

            pendingQuery = Android.Gms.Location.Places.Places.GeoDataApi.GetAutocompletePredictions(GoogleApiClient, query, boundsViewport, null);
            // The reply arrives in this adapter's OnResult; the 60-second value bounds how long
            // the request waits.
            pendingQuery.SetResultCallback(this, 60, TimeUnit.Seconds);
        }



        /// <summary>
        /// Replies that are not prediction buffers are ignored. Otherwise the items are cleared
        /// first, so a failed status leaves the list empty. A prediction that throws while being
        /// read is skipped, and the rest are still added.
        /// </summary>
        public void OnResult(Java.Lang.Object p0)
        {
            var buffer = p0 as AutocompletePredictionBuffer;
            if (buffer == null)
            {
                return;
            }

            Clear();

            if (buffer.Status.IsSuccess)
            {
                int total = buffer.Count;
                for (int i = 0; i < total; i++)
                {
                    try
                    {
                        var prediction = buffer.Get(i);
                        // TransferLocalRef lets the binding free the local JNI reference returned
                        // by the call once the string has been read.
                        string placeId = JNIEnv.GetString(JNIEnv.CallObjectMethod(prediction.Handle, getPlaceIdMethodId), JniHandleOwnership.TransferLocalRef);
                        string fulltext = JNIEnv.GetString(JNIEnv.CallObjectMethod(prediction.Handle, getDescriptionMethodId), JniHandleOwnership.TransferLocalRef);
                        Add(new PlaceItem(placeId, fulltext));
                    }
                    catch
                    {
                        //ignore
                    }
                }
            }

            // The buffer is released after reading, so PlaceItem keeps copied strings rather than
            // prediction objects.
            buffer.Release();

            NotifyDataSetChanged();
        }

        private class MyViewClass : Java.Lang.Object
        {
            public TextView Title;
        }
    }

    /// <summary>
    /// Filtering here only starts the async query and returns empty results, and PublishResults
    /// just refreshes the list. The actual items arrive later through PlaceAdapter.OnResult.
    /// </summary>
    public class PlaceFilter : Filter
    {
        private readonly PlaceAdapter placeAdapter;

        public PlaceFilter(PlaceAdapter placeAdapter)
        {
            this.placeAdapter = placeAdapter;
        }

        protected override FilterResults PerformFiltering(ICharSequence constraint)
        {
            placeAdapter.PerformFiltering(constraint);

            return new FilterResults();
        }

        protected override void PublishResults(ICharSequence constraint, FilterResults results)
        {
            placeAdapter.NotifyDataSetChanged();
        }
    }
}

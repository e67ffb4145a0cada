/*
 * Shows a full-screen, title-less dialog with one image and one message, each given as a resource
 * id. The two ids are stored both in fields and in the fragment's Arguments, so a copy rebuilt
 * through the parameterless constructor recovers them in OnCreate. OnCreateView fills the views
 * and schedules an automatic Dismiss after five seconds, and a tap on the layout dismisses the
 * dialog sooner.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace SpeedcamApp.AndroidComponents
{
    public class MessageFragment : DialogFragment
    {
        public const string FragmentTag = "MESSAGE_FRAGMENT";
        private int resMessage;
        private int resImage;
        private Handler handler;

        /// <summary>
        /// Putting the ids in Arguments as well as in fields is what lets them survive recreation,
        /// since the fields are lost.
        /// </summary>
        public MessageFragment(int resImage, int resMessage)
        {
            this.resMessage = resMessage;
            this.resImage = resImage;
            Bundle args = new Bundle();
            args.PutInt("resImage", resImage);
            args.PutInt("resMessage", resMessage);
            this.Arguments = args;
        }

        /// <summary>
        /// Used when Android recreates the fragment; the ids are then read back from Arguments in
        /// OnCreate.
        /// </summary>
        public MessageFragment()
        {
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (this.Arguments != null)
            {
                // GetInt yields 0 for a missing key, which would pass resource id 0 to the views.
                this.resImage = this.Arguments.GetInt("resImage");
                this.resMessage = this.Arguments.GetInt("resMessage");
            }
            this.SetStyle(DialogFragmentStyle.NoTitle, Android.Resource.Style.ThemeTranslucentNoTitleBarFullscreen);
        }

        public override void OnPause()
        {
            // The handler is only assigned in OnCreateView; this removes the pending auto-dismiss
            // so it cannot fire while the fragment is paused.
            handler.RemoveCallbacks(Dismiss);
            base.OnPause();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.MessageFragment, container, false);
            this.handler = new Handler(inflater.Context.MainLooper);
            // Auto-dismiss 5000 ms after the view is built, posted on the main looper so Dismiss
            // runs on the UI thread.
            this.handler.PostDelayed(Dismiss, 5000);

            LinearLayout linearLayout = view.FindViewById<LinearLayout>(Resource.Id.messagefragment_layout);
            linearLayout.Click += (o, e) =>
            {
                Dismiss();
            };



            ImageView imageView = view.FindViewById<ImageView>(Resource.Id.messagefragment_imageview);
            TextView textView = view.FindViewById<TextView>(Resource.Id.messagefragment_textview);
            textView.SetText(this.resMessage);
            imageView.SetImageResource(this.resImage);
            return view;
        }
    }
}

/*
 * Lists the help questions from a string-array resource and opens the matching answer screen when
 * one is tapped. It also offers a button that starts an email chooser prefilled with device
 * details. A tap replaces the content frame with a HelpAnswerFragment and records the change on
 * the back stack, so back or Up returns to the list. When the hosting activity exposes an event
 * tracking service, the tap is also reported by the question's resource entry name. OnResume and
 * the Up handling match the answer screen.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using SpeedcamApp.Activities;
using System;
using EnvironmentE = System.Environment;
using XF = A.XF;
using System.Text;

namespace SpeedcamApp.Fragments
{
    public class HelpQuestionsFragment : BaseFragment
    {
        public const string FragmentTag = "HELP_QUESTIONS_FRAGMENT";

        public HelpQuestionsFragment()
        {
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetHasOptionsMenu(true);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_helpquestions, null);

            if (view != null)
            {
                using (var listView = view.FindViewById<ListView>(Resource.Id.lvQuestions))
                {
                    // The list shows the question array as simple one-line rows, in resource
                    // order.
                    listView.Adapter = ArrayAdapter.CreateFromResource(Activity, Resource.Array.customer_service_questions, Android.Resource.Layout.SimpleListItem1);

                    listView.ItemClick += (sender, args) =>
                                          {
                                              // Questions and answers are paired by index, so both
                                              // arrays must list items in the same order; an
                                              // answers array shorter than the tapped position
                                              // throws here.
                                              var question = Resources.GetStringArray(Resource.Array.customer_service_questions)[args.Position];
                                              var answer = Resources.GetStringArray(Resource.Array.customer_service_answers)[args.Position];

                                              var transaction = FragmentManager.BeginTransaction();
                                              // Replace removes the question list from
                                              // contentFrame, so the list's view is rebuilt from
                                              // OnCreateView when the user comes back.
                                              transaction.Replace(Resource.Id.contentFrame, new HelpAnswerFragment(question, answer), XF.K(312));
                                              // The back stack entry is named from the K(17412)
                                              // text followed by the position; for example,
                                              // position 2 gives that text with "2" appended.
                                              LogHelper.AddToBackStack(transaction, XF.K(17412) + args.Position);
                                              // Commit schedules the transaction, so the screen
                                              // changes after this handler returns, not at this
                                              // line.
                                              transaction.Commit();

                                              if (Activity is BaseActivity activity)
                                              {
                                                  if (activity.EventTrackingService != null)
                                                  {
                                                      // The raw array entry is read as a resource
                                                      // reference; GetResourceId returns the default 0
                                                      // when the entry is not a reference, and such
                                                      // questions are not reported.
                                                      var resId = Resources.ObtainTypedArray(Resource.Array.customer_service_questions).GetResourceId(args.Position, 0);

                                                      if (resId != 0)
                                                      {
                                                          // The resource entry name is passed instead of the
                                                          // displayed text, so the reported id stays the same
                                                          // across device languages.
                                                          activity.EventTrackingService.HelpQuestionClicked(Resources.GetResourceEntryName(resId));
                                                      }
                                                  }
                                              }
                                          };
                }

                using (var sendEmailButton = view.FindViewById(Resource.Id.btnSendEmail))
                {
                    sendEmailButton.Click += (sender, args) =>
                    {
                        // This object supplies the user agent and device id that are appended to
                        // the message body below.
                        var gov = new AndroidComponents.GoogleAnalyticsDeviceInfoPublisherAndroid(Activity);

                        // The action, the URI parts and the extra keys below all come from XF.K
                        // values; the chooser that follows lets the user choose the sending app.
                        var intent = new Intent(XF.K(17437), Android.Net.Uri.FromParts(XF.K(17494), XF.K(17507), null));
                        intent.PutExtra(XF.K(10454), XF.K(17550));
                        // The body starts with two blank lines for the user's own text. Next come
                        // the localized problem prompt and a line with the user agent after the
                        // K(17567) text. A line with the device id after the K(17576) text
                        // follows, and the K(12297) text ends the body.
                        intent.PutExtra(XF.K(10511), new StringBuilder()
                                                                                       .Append(EnvironmentE.NewLine)
                                                                                       .Append(EnvironmentE.NewLine)
                                                                                       .Append(Resources.GetString(Resource.String.customerservice_describe_problem))
                                                                                       .Append(EnvironmentE.NewLine)
                                                                                       .Append(XF.K(17567))
                                                                                       .Append(gov.DeviceUserAgent)
                                                                                       .Append(EnvironmentE.NewLine)
                                                                                       .Append(XF.K(17576))
                                                                                       .Append(gov.DeviceID)
                                                                                       .Append(XF.K(12297))
                                                                                       .ToString());

                        // Wrapping the intent in a chooser shows the app picker every time instead
                        // of going straight to a default app.
                        var @out = Intent.CreateChooser(intent, Resources.GetString(Resource.String.customerservice_send_title));
                        StartActivity(@out);
                    };
                }
            }

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();

            // Because this runs on each resume, returning from an answer screen puts back the Help
            // title, the action bar and the Up arrow.
            Activity.SetTitle(Resource.String.actionMenu_help);
            Activity.ActionBar.Show();
            Activity.ActionBar.SetDisplayHomeAsUpEnabled(true);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // See ActionBar.SetDisplayHomeAsUpEnabled() for more info on how this works
            if (item.ItemId == Android.Resource.Id.Home)
            {
                // Up is routed to the activity's back handling, so it acts the same as the
                // hardware back button.
                Activity.OnBackPressed();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}

/*
 * Shows a single help question with its answer under the Help title, and the Up arrow acts as a
 * way back. The two-argument constructor stores the texts both in fields and in the fragment
 * arguments, and OnCreateView reads the arguments first. OnCreate turns on the options menu, so Up
 * presses reach OnOptionsItemSelected.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace SpeedcamApp.Fragments
{
    public class HelpAnswerFragment : BaseFragment
    {
        public const string FragmentTag = "HELP_QUESTIONS_FRAGMENT";
        private readonly string _question;
        private readonly string _answer;
        private const string QuestionKey = "question";
        private const string AnswerKey = "answer";

        public HelpAnswerFragment()
        {
        }

        /// <summary>
        /// Question and answer are held in fields and in arguments, so a fragment rebuilt by
        /// the system through the parameterless constructor still has them.
        /// </summary>
        public HelpAnswerFragment(string question, string answer)
        {
            _question = question;
            _answer = answer;
            var args = new Bundle();
            args.PutString(QuestionKey, question);
            args.PutString(AnswerKey, answer);
            Arguments = args;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Without this call the fragment would not be offered menu items, and the Up handling
            // below would never run.
            SetHasOptionsMenu(true);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_helpanswer, null);

            if (view != null)
            {
                // The using block disposes only the C# wrapper once the text is set; the TextView
                // itself stays in the inflated layout.
                using (var questionTextView = view.FindViewById<TextView>(Resource.Id.tvQuestion))
                {
                    // Arguments take priority, and the field serves only as a fallback when no
                    // arguments or no such key exist; for example, the field is null after the
                    // system recreates the fragment through the empty constructor.
                    questionTextView.Text = Arguments?.GetString(QuestionKey) ?? _question;
                }

                using (var answerTextView = view.FindViewById<TextView>(Resource.Id.tvAnswer))
                {
                    answerTextView.Text = Arguments?.GetString(AnswerKey) ?? _answer;
                }
            }

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();

            // This runs on every resume, so coming back to this screen restores the title, the
            // visible action bar and the Up arrow.
            Activity.SetTitle(Resource.String.actionMenu_help);
            Activity.ActionBar.Show();
            Activity.ActionBar.SetDisplayHomeAsUpEnabled(true);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // See ActionBar.SetDisplayHomeAsUpEnabled() for more info on how this works
            if (item.ItemId == Android.Resource.Id.Home)
            {
                // Up is handled as the back key, so it leaves the answer screen the same way the
                // hardware back button does.
                Activity.OnBackPressed();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}

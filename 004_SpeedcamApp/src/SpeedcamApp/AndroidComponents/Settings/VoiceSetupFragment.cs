/*
 * Lists the voices every installed text-to-speech engine offers and lets the user pick the one
 * used for spoken cues. When voice is enabled, UpdateList checks the engines one after another.
 * For each engine it creates a TextToSpeech instance and waits for OnInit through _initTcs. It
 * then starts the engine's check-data activity and waits for OnActivityResult through
 * _activityTcs. It matches the reported voices against a resource table, which supplies the
 * language names, flags and sample text. The match to the stored engine and language is marked
 * active, and choosing an installed row saves it as the new setting and reconfigures the running
 * voice manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Speech.Tts;
using Android.Views;
using Android.Widget;
using AndroidServices;
using Java.Lang;
using Exception = System.Exception;
using SpeedcamApp.Activities;
using SpeedcamApp.Fragments;

namespace SpeedcamApp.AndroidComponents.Settings
{
    /// <summary>
    /// Acts as its own TextToSpeech init listener, so every engine created by CreateTtsAsync
    /// reports back through OnInit.
    /// </summary>
    public class VoiceSetupFragment : BaseFragment, TextToSpeech.IOnInitListener
    {
        /// <summary>
        /// Request code for the engine check-data activity; OnActivityResult completes a wait only
        /// when its code equals the one stored in _activityRequestCode.
        /// </summary>
        private const int ActivityRequestCode = 1000;

        public const string FragmentTag = "VOICE_SETUP_FRAGMENT";

        /// <summary>
        /// Filled during a scan: an engine is added after its voice check finishes and removed when
        /// its initialization fails.
        /// </summary>
        private readonly List<TextToSpeech.EngineInfo> _availableEngines = new List<TextToSpeech.EngineInfo>();
        /// <summary>
        /// Engine whose voices are listed first; each scan replaces it with the Google engine if
        /// present, else the system default.
        /// </summary>
        private string _defaultEngine = VoiceManager.GoogleTtsEngine;
        private SpeedcamApp.Adapter.PhrasesAdapter _listViewAdapter;
        /// <summary>
        /// Single pending-init slot, set by CreateTtsAsync and completed by OnInit; only one engine
        /// can be initializing at a time.
        /// </summary>
        private TaskCompletionSource<OperationResult> _initTcs;
        /// <summary>
        /// Single pending-result slot for StartActivityForResultAsync, completed in
        /// OnActivityResult and cleared once the wait ends.
        /// </summary>
        private TaskCompletionSource<Intent> _activityTcs;
        private int _activityRequestCode;
        /// <summary>
        /// Set while UpdateList runs, so a second call returns at once.
        /// </summary>
        private bool _updatingList;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Activity.SetTitle(Resource.String.voice_cues);
            if (Activity.ActionBar != null) Activity.ActionBar.Show();
            SetHasOptionsMenu(true);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The action bar Home button behaves like the back button.
            if (item.ItemId == global::Android.Resource.Id.Home)
            {
                Activity.OnBackPressed();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fraVoiceSetup, container, false);
            _listViewAdapter = new SpeedcamApp.Adapter.PhrasesAdapter(Activity.LayoutInflater);
            using (var listView = view.FindViewById<ListView>(Resource.Id.ttsSetupView))
            {
                listView.Adapter = _listViewAdapter;
                listView.ItemClick += OnListItemClick;
            }

            using (var switchBtn = view.FindViewById<Switch>(Resource.Id.switchVoiceEnabled))
            {
                // The switch starts from the stored setting; toggling it saves the new value and
                // pushes it to the voice manager only when MainService reports ready.
                switchBtn.Checked = ((BaseActivity) Activity).UserSettingsManager.TtsEnabled;
                switchBtn.CheckedChange += (sender, e) =>
                {
                    var settings = ((BaseActivity) Activity).UserSettingsManager;
                    settings.TtsEnabled = e.IsChecked;
                    if (MainService.Ready)
                    {
                        MainService.Instance.VoiceManager.Enabled = settings.TtsEnabled;
                    }

                    if (!settings.TtsEnabled)
                    {
                        // While voice is off, the adapter receives null and the empty-message view
                        // is hidden, so neither loading nor missing-data text shows.
                        _listViewAdapter.AddItems(null);
                        using (var emptyView = view.FindViewById(Resource.Id.ttsSetupMissingMsg))
                        {
                            emptyView.Visibility = ViewStates.Gone;
                        }
                    }
                    else
                    {
                        // Turning voice on rescans the engines and asks for the selected voice's
                        // sample to be played.
                        UpdateList(true);
                    }
                };
            }


            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // The engine scan only runs when voice is enabled; otherwise the list starts empty.
            if (((BaseActivity) Activity).UserSettingsManager.TtsEnabled)
            {
                UpdateList();
            }
        }

        private void OnListItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Rows that are not VoiceInfo, and the row already active, are ignored.
            var selectedVoice = _listViewAdapter.GetItem(e.Position) as A.VoiceInfo;
            if (selectedVoice == null) return;
            if (selectedVoice.IsSelected) return; //selected already

            if (selectedVoice.Installed)
            {
                // An installed voice becomes active at once: engine, voice code and language name
                // are saved, and a running service is reconfigured with the voice's sample text.
                _listViewAdapter.SetActive(selectedVoice);
                var userSettingsManager = ((BaseActivity) Activity).UserSettingsManager;
                userSettingsManager.TtsEngine = selectedVoice.Engine;
                userSettingsManager.TtsLanguage = selectedVoice.VoiceCode;
                userSettingsManager.TtsLanguageName = selectedVoice.LangName;


                if (MainService.Ready)
                {
                    MainService.Instance.VoiceManager.SetupTts(userSettingsManager.TtsEngine,
                        userSettingsManager.TtsLanguage, selectedVoice.Sample);
                }
            }
            else
            {
                // A voice that is not installed opens its engine's install-data screen for that
                // voice code; request code -1 means no result comes back to OnActivityResult.
                Task.Run(() =>
                {
                    Intent installIntent = new Intent(TextToSpeech.Engine.ActionInstallTtsData);
                    installIntent = installIntent.SetPackage(selectedVoice.Engine);
                    var list = new List<string> {selectedVoice.VoiceCode};
                    Intent data = installIntent.PutStringArrayListExtra(TextToSpeech.Engine.ExtraCheckVoiceDataFor, list);
                    Activity.StartActivityIfNeeded(installIntent, -1);
                });
            }
        }

        private async void UpdateList(bool playVoiceSample = false)
        {
            // A scan that still runs fills the list itself; a second one would replace the
            // completion sources that the first one waits on.
            if (_updatingList) return;
            _updatingList = true;
            // While the scan runs, the empty view shows the loading text; the View check skips
            // this if the fragment has no view.
            Activity.RunOnUiThread(() =>
            {
                if (View == null) return;
                using (var setupView = View.FindViewById<ListView>(Resource.Id.ttsSetupView))
                using (var emptyView = View.FindViewById<TextView>(Resource.Id.ttsSetupMissingMsg))
                {
                    emptyView.SetText(Resource.String.loading);
                    setupView.EmptyView = emptyView;
                }
            });

            var activity = Activity;
            // Temporary instance with no listener, used only to read the engine list and default
            // engine, then shut down with any error ignored.
            var tts = new TextToSpeech(activity, null);
            var availableEngineList = tts.Engines.ToList();
            // Example: with the Google engine installed it is treated as default even if the
            // system default differs; without it, the system default is used.
            _defaultEngine =
                availableEngineList.Any(info => info.Name == VoiceManager.GoogleTtsEngine)
                    ? VoiceManager.GoogleTtsEngine
                    : tts.DefaultEngine;
            try
            {
                tts.Shutdown();
            }
            catch
            {
            }

            var installedVoices = new List<A.VoiceInfo>();
            using (var enumerator = availableEngineList.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    TextToSpeech.EngineInfo engine = enumerator.Current;


                    // Engines are awaited one by one because _initTcs holds a single pending init;
                    // an engine that fails to initialize contributes no voices.
                    var newTts = await CreateTtsAsync(Activity, engine.Name);
                    if (newTts == null)
                    {
                        _availableEngines.Remove(engine);
                        continue;
                    }

                    // The check-data request is addressed to this engine's package, and the result
                    // intent carries its available and unavailable voice lists.
                    Intent intent = new Intent(TextToSpeech.Engine.ActionCheckTtsData);
                    intent = intent.SetPackage(engine.Name);
                    // A null result makes the reads below throw into the empty catch, so that
                    // engine adds no voices but is still recorded in finally.
                    Intent checkData = await StartActivityForResultAsync(intent, ActivityRequestCode);
                    try
                    {
                        IList<string> available = checkData.GetStringArrayListExtra(
                            TextToSpeech.Engine.ExtraAvailableVoices);
                        IList<string> unavailable = checkData.GetStringArrayListExtra(
                            TextToSpeech.Engine.ExtraUnavailableVoices);

                        var availVoices = available != null ? available.ToList() : new List<string>();
                        var unavailVoices = unavailable != null ? unavailable.ToList() : new List<string>();

                        if (availVoices.Any())
                        {
                            // Empty codes are dropped; each remaining code becomes an installed
                            // VoiceInfo labelled with the engine's display label.
                            availVoices.RemoveAll(string.IsNullOrEmpty);
                            installedVoices.AddRange(
                                availVoices.Select(voiceCode => new A.VoiceInfo(engine.Name, voiceCode, true)
                                        {EngineName = engine.Label})
                                    .ToList());
                        }

                        if (unavailVoices.Any())
                        {
                            // Codes that also appear as available are dropped, so each voice shows
                            // once. Example: available [en-US], unavailable [en-US, de-DE] gives
                            // en-US installed and de-DE not installed.
                            unavailVoices.RemoveAll(voiceCode =>
                                string.IsNullOrEmpty(voiceCode) ||
                                availVoices.Any(availVoice => availVoice.Equals(voiceCode)));
                            installedVoices.AddRange(
                                unavailVoices.Select(
                                    voiceCode =>
                                        new A.VoiceInfo(engine.Name, voiceCode, false)
                                        {EngineName = engine.Label}).ToList());
                        }
                    }
                    catch
                    {
                    }
                    finally
                    {
                        try
                        {
                            newTts.Shutdown();
                        }
                        catch
                        {
                        }

                        // Whatever happened above, the per-engine instance is shut down and the
                        // engine recorded before the next one starts.
                        _availableEngines.Add(engine);
                    }
                }
            }

            var allVoices = Allvoices;

            // Keeps only voices whose language equals, ignoring case, column 0 of some row in the
            // resource table.
            installedVoices.RemoveAll(data =>
                !allVoices.Any(strings =>
                    strings[0].Equals(data.GetLanguage(), StringComparison.OrdinalIgnoreCase)));
            var unsortedList = new List<A.VoiceInfo>();


            foreach (var wrapper in installedVoices)
            {
                var locale = VoiceManager.LocaleFromString(wrapper.VoiceCode);
                var matchingLang = allVoices
                    .Where(strings => strings[0].Equals(wrapper.GetLanguage(), StringComparison.OrdinalIgnoreCase))
                    .ToList();
                if (!matchingLang.Any()) continue;

                // A voice also needs a row whose column 1 matches its country. The first such row
                // gives column 2 for the flag, column 3 for the language name and column 4 for the
                // sample text.
                var matchingCountry =
                    matchingLang.Where(strings =>
                        strings[1].Equals(wrapper.GetCountry(), StringComparison.OrdinalIgnoreCase)).ToList();
                if (!matchingCountry.Any()) continue;

                var data = matchingCountry.First();
                var country = data[2];
                var language = data[3];
                var sampleText = data[4];

                // Flag drawables are found by name, "flag_" plus the lowercased country;
                // GetIdentifier yields 0 when no such drawable exists.
                var flagLookup = "flag_" + country.ToLower();
                wrapper.FlagDrawable = Resources.GetIdentifier(flagLookup, "drawable", Activity.PackageName);
                wrapper.LangName = language;
                wrapper.Sample = sampleText;
                unsortedList.Add(wrapper);
            }

            // Voices split by whether their engine equals _defaultEngine ignoring case; the others
            // lose any voice the default engine also offers, via CheckShadow.
            var googleVoices = unsortedList.Where(IsGoogleEngine).ToList();
            var otherVoices = unsortedList.Where(IsOtherEngine).ToList();

            //get rid of unwanted
            otherVoices.RemoveAll(CheckShadow);

            //sort
            googleVoices.Sort((x, y) => x.LangName.CompareTo(y.LangName));
            otherVoices.Sort((x, y) => x.LangName.CompareTo(y.LangName));

            // Default-engine voices come first, and each group is sorted by language name.
            var finalList = new List<A.VoiceInfo>();
            finalList.AddRange(googleVoices);
            finalList.AddRange(otherVoices);
            _listViewAdapter.AddItems(finalList);

            var userSettingsManager = ((BaseActivity) Activity).UserSettingsManager;
            // The active row is the first installed voice matching the stored engine and voice
            // code; with no match, null is passed to SetActive.
            var installedandActiveData = finalList.Where(Predicate).ToList();
            var selected = installedandActiveData.Any() ? installedandActiveData.First() : null;
            _listViewAdapter.SetActive(selected);

            // The sample plays only when requested, a voice matched the settings, and MainService
            // is ready.
            if (playVoiceSample)
            {
                if (selected != null)
                {
                    if (MainService.Ready)
                    {
                        MainService.Instance.VoiceManager.SetupTts(userSettingsManager.TtsEngine,
                            userSettingsManager.TtsLanguage, selected.Sample);
                    }
                }
            }

            // After the scan the empty view switches to the missing-data message, which shows only
            // if no voice was listed.
            Activity.RunOnUiThread(() =>
            {
                if (View == null) return;
                using (var setupView = View.FindViewById<ListView>(Resource.Id.ttsSetupView))
                using (var emptyView = View.FindViewById<TextView>(Resource.Id.ttsSetupMissingMsg))
                {
                    emptyView.SetText(Resource.String.tts_missing_data);
                    setupView.EmptyView = emptyView;
                }
            });
            // Cleared only after the list is filled, so toggling the switch meanwhile does not
            // start an overlapping scan.
            _updatingList = false;

            bool Predicate(A.VoiceInfo data)
            {
                // A match needs the voice installed and both engine and voice code equal to the
                // stored settings, compared case-sensitively.
                if (data.Installed && data.Engine.Equals(userSettingsManager.TtsEngine) &&
                    data.VoiceCode.Equals(userSettingsManager.TtsLanguage)) return true;

                return false;
            }

            bool CheckShadow(A.VoiceInfo data)
            {
                // A voice from another engine is hidden when a default-engine voice has the same
                // code ignoring case; e.g. en-US from both keeps only the default engine's row.
                return googleVoices.Any(data2 =>
                    data2.VoiceCode.Equals(data.VoiceCode, StringComparison.OrdinalIgnoreCase));
            }

            bool IsGoogleEngine(A.VoiceInfo data)
            {
                return _defaultEngine.Equals(data.Engine, StringComparison.OrdinalIgnoreCase);
            }

            bool IsOtherEngine(A.VoiceInfo data)
            {
                return !_defaultEngine.Equals(data.Engine, StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Reads the voices typed-array resource, whose items reference string arrays, one row per
        /// language and country.
        /// </summary>
        private string[][] Allvoices
        {
            get
            {
                //voices
                var voices = Resources.ObtainTypedArray(Resource.Array.voices);
                var n = voices.Length();
                var voiceCodes = new string[n][];
                for (var i = 0; i < n; i++)
                {
                    var id = voices.GetResourceId(i, 0);
                    if (id > 0)
                    {
                        voiceCodes[i] = Resources.GetStringArray(id);
                    }
                }

                // The typed array is recycled after its resource ids are read.
                voices.Recycle();
                return voiceCodes;
            }
        }

        /// <summary>
        /// Returns the engine only when OnInit reports Success, otherwise null. Callers must await
        /// each call before the next, since a new call replaces _initTcs.
        /// </summary>
        public async Task<TextToSpeech> CreateTtsAsync(Context context, string engName)
        {
            _initTcs = new TaskCompletionSource<OperationResult>();
            var textToSpeech = new TextToSpeech(context, this, engName);
            OperationResult result = await _initTcs.Task;
            if (result != OperationResult.Success)
            {
                textToSpeech = null;
            }

            _initTcs = null;
            return textToSpeech;
        }

        public void OnInit(OperationResult status)
        {
            // The null check ignores an init callback that arrives when no CreateTtsAsync call is
            // waiting.
            _initTcs?.SetResult(status);
        }

        /// <summary>
        /// Stores the request code, starts the activity and awaits OnActivityResult; any exception
        /// yields null, and the slot is always cleared.
        /// </summary>
        protected async Task<Intent> StartActivityForResultAsync(Intent intent, int requestCode)
        {
            _activityTcs = new TaskCompletionSource<Intent>();
            try
            {
                _activityRequestCode = requestCode;
                StartActivityForResult(intent, requestCode);
                var result = await _activityTcs.Task;
                return result;
            }
            catch
            {
            }
            finally
            {
                _activityTcs = null;
            }

            return null;
        }

        public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Results with any other request code go only to the base handler.
            if (requestCode == _activityRequestCode)
            {
                _activityTcs?.SetResult(data);
            }
        }
    }
}

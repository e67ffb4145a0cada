/*
 * Wraps an Android TextToSpeech engine and plays spoken prompts under audio focus from
 * SoundManager. SetupTts creates the engine, and its OnInit callback applies the chosen voice
 * through SetLanguage. That call sets languageReady, which gates every Speak call, and it also
 * plays a pending sample. Focus is requested before each utterance and given back in
 * OnUtteranceCompleted. GetVoiceText reads string resources in the voice's language by briefly
 * switching the shared resource configuration.
 */
using Android.Content;
using Android.Content.Res;
using Android.Media;
using Android.Speech.Tts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using A;

namespace SpeedcamApp.AndroidComponents
{
	public class VoiceManager : Java.Lang.Object, TextToSpeech.IOnInitListener, TextToSpeech.IOnUtteranceCompletedListener, Android.Runtime.IJavaObject, IDisposable
	{
		public const string GoogleTtsEngine = "com.google.android.tts";

		private TextToSpeech tts;

		private readonly Context context;

		private readonly SoundManager soundManager;

		private string engine;

		private string voice;

		/// <summary>
		/// Sample text that the next SetLanguage call on an initialized engine plays, then clears.
		/// </summary>
		private string pendingSample;

		private bool initialized;

		private bool languageReady;

		private Dictionary<string, string> speakParams;

		private bool enabled;

		public bool Enabled
		{
			get
			{
				return enabled;
			}
			set
			{
				enabled = value;
			}
		}

		public VoiceManager(Context ctx, SoundManager soundManager)
			: base()
		{
			context = ctx;
			this.soundManager = soundManager;
		}

		/// <summary>
		/// A new engine is made only when there is none or the engine name changes. In that case
		/// the voice is applied later in OnInit. Otherwise the voice is switched at once on the
		/// existing engine.
		/// </summary>
		public void SetupTts(string ttsEngine, string ttsVoice, string speakSample = null)
		{
			pendingSample = speakSample;
			if (tts == null || !ttsEngine.Equals(engine))
			{
				if (tts != null)
				{
					Shutdown();
				}
				engine = ttsEngine;
				voice = ttsVoice;
				tts = new TextToSpeech(context, this, ttsEngine);
			}
			else
			{
				SetLanguage(ttsVoice);
			}
		}

		/// <summary>
		/// Speak checks only languageReady, not Enabled, so callers use this method to honor
		/// Enabled.
		/// </summary>
		public bool Available()
		{
			return Enabled && languageReady;
		}

		public void Shutdown()
		{
			if (tts != null)
			{
				// An IllegalArgumentException from Shutdown is swallowed, so the state below is
				// always reset.
				try
				{
					tts.Shutdown();
				}
				catch (Java.Lang.IllegalArgumentException)
				{
				}
			}
			languageReady = false;
			initialized = false;
			tts = null;
		}

		public async Task<List<Java.Util.Locale>> GetEngineLanguages(TextToSpeech tmptts)
		{
			List<Java.Util.Locale> languages = new List<Java.Util.Locale>();
			// Each device locale is queried on a worker thread. Only locales reporting Available
			// are returned, ordered by ISO3 language, so an engine with only country-level matches
			// yields an empty list.
			await Task.Run(() =>
			{
				List<Java.Util.Locale> available = new List<Java.Util.Locale>();
				List<Java.Util.Locale> countryAvailable = new List<Java.Util.Locale>();
				List<Java.Util.Locale> missingData = new List<Java.Util.Locale>();
				List<Java.Util.Locale> locales = Java.Util.Locale.GetAvailableLocales().ToList();
				foreach (Java.Util.Locale locale in locales)
				{
					switch (tmptts.IsLanguageAvailable(locale))
					{
						case LanguageAvailableResult.Available:
							available.Add(locale);
							break;
						case LanguageAvailableResult.CountryAvailable:
							countryAvailable.Add(locale);
							break;
						case LanguageAvailableResult.CountryVarAvailable:
							countryAvailable.Add(locale);
							break;
						case LanguageAvailableResult.MissingData:
							missingData.Add(locale);
							break;
					}
				}
				available = available.OrderBy(x => x.ISO3Language).Distinct().ToList();
				countryAvailable = countryAvailable.OrderBy(x => x.DisplayName).ToList();
				missingData = missingData.OrderBy(x => x.DisplayName).ToList();
				languages = available;
			});
			return languages;
		}

		public void SetLanguage(string ttsVoice)
		{
			voice = ttsVoice;
			// Before OnInit succeeds, only the voice is stored. OnInit calls this method again to
			// apply it.
			if (tts != null && initialized)
			{
				Java.Util.Locale locale = LocaleFromString(voice);
				LanguageAvailableResult languageAvailableResult = tts.SetLanguage(locale);
				// Language, country and variant matches all count as ready. MissingData,
				// NotSupported and other results leave Speak silent.
				languageReady = languageAvailableResult == LanguageAvailableResult.Available || languageAvailableResult == LanguageAvailableResult.CountryAvailable || languageAvailableResult == LanguageAvailableResult.CountryVarAvailable;
				if (!string.IsNullOrEmpty(pendingSample))
				{
					// The sample is not awaited, and it is cleared even when languageReady is
					// false, in which case Speak returns without speaking.
					Speak(pendingSample);
					pendingSample = null;
				}
			}
		}

		public void OnInit(OperationResult status)
		{
			if (status == OperationResult.Success)
			{
				initialized = true;
				SetLanguage(voice);
				tts.SetOnUtteranceCompletedListener(this);
			}
			else
			{
				// After a failed init the engine is dropped and initialized stays false, so
				// nothing is spoken until SetupTts runs again.
				tts = null;
			}
		}

		public async Task Speak(int textId)
		{
			if (!languageReady)
			{
				return;
			}
			string text = GetVoiceText(textId);
			if (string.IsNullOrEmpty(text))
			{
				return;
			}
			soundManager.DebugLog(XF.K(26417) + text);
			// Nothing is spoken if focus is not granted. After a granted request, focus is
			// released in OnUtteranceCompleted.
			AudioFocusRequest focus = await soundManager.GetAudioFocus();
			if (focus == AudioFocusRequest.Granted)
			{
				speakParams = new Dictionary<string, string>();
				// The stream type and an utterance id are passed under keys from XF.K. This
				// overload uses the resource id as the utterance id, and the string overload uses
				// the text.
				speakParams.Add(XF.K(26434), soundManager.GetStreamType().ToString());
				speakParams.Add(XF.K(26455), textId.ToString());
				// QueueMode.Add places the text after anything already queued instead of
				// interrupting it.
				tts.Speak(text, QueueMode.Add, speakParams);
			}
		}

		public async Task Speak(string text)
		{
			if (!languageReady)
			{
				return;
			}
			if (string.IsNullOrEmpty(text))
			{
				return;
			}
			soundManager.DebugLog(XF.K(26417) + text);
			AudioFocusRequest focus = await soundManager.GetAudioFocus();
			if (focus == AudioFocusRequest.Granted)
			{
				speakParams = new Dictionary<string, string>();
				speakParams.Add(XF.K(26434), soundManager.GetStreamType().ToString());
				speakParams.Add(XF.K(26455), text);
				tts.Speak(text, QueueMode.Add, speakParams);
			}
		}

		public void OnUtteranceCompleted(string utteranceId)
		{
			soundManager.DebugLog(XF.K(14462));
			soundManager.AbandonAudioFocus();
		}

		public string GetVoiceText(string key)
		{
			int resourceIdentifier = context.Resources.GetIdentifier(key, XF.K(12357), context.PackageName);
			return GetVoiceText(resourceIdentifier);
		}

		public string GetVoiceText(int id)
		{
			// The direct path is used only when the voice string equals the current locale's bare
			// language code. A voice with a country part always takes the switching path below.
			if (context.Resources.Configuration.Locale.Language.Equals(voice))
			{
				return context.Resources.GetString(id);
			}
			// This copy holds the original settings, because configuration2 is the live object and
			// is changed in place.
			Configuration configuration = new Configuration(context.Resources.Configuration);
			Configuration configuration2 = context.Resources.Configuration;
			configuration2.Locale = LocaleLangFromString(voice);
			context.Resources.UpdateConfiguration(configuration2, context.Resources.DisplayMetrics);
			string @string = context.Resources.GetString(id);
			// The original configuration is restored right after the lookup, so the rest of the
			// app keeps its own language.
			context.Resources.UpdateConfiguration(configuration, context.Resources.DisplayMetrics);
			return @string;
		}

		public static Java.Util.Locale LocaleFromString(string languageCode)
		{
			// The code is split on the separator from XF.K(1804) into language, country and
			// variant. A first separator that is missing or at position 0 makes the whole string
			// the language.
			int num = languageCode.IndexOf(XF.K(1804), StringComparison.Ordinal);
			if (num <= 0)
			{
				return new Java.Util.Locale(languageCode);
			}
			string language = languageCode.Substring(0, num);
			string text = languageCode.Substring(num + 1);
			num = text.IndexOf(XF.K(1804), StringComparison.Ordinal);
			if (num <= 0)
			{
				return new Java.Util.Locale(language, text);
			}
			// Anything after the second separator, including further separators, becomes the
			// variant.
			string variant = text.Substring(num + 1);
			text = text.Substring(0, num);
			return new Java.Util.Locale(language, text, variant);
		}

		public static Java.Util.Locale LocaleLangFromString(string languageCode)
		{
			// Takes the part before the first separator, or the whole string if there is none or
			// it starts the string. That part is lowercased, some codes are replaced by the XF.K
			// pairs below, and a language-only Locale is returned.
			int num = languageCode.IndexOf(XF.K(1804), StringComparison.Ordinal);
			if (num <= 0)
			{
				num = languageCode.Count();
			}
			string objA = languageCode.Substring(0, num);
			string text = objA.ToLower();
			if (text.Equals(XF.K(14493)))
			{
				text = XF.K(14500);
			}
			else if (text.Equals(XF.K(14505)))
			{
				text = XF.K(14512);
			}
			else if (text.Equals(XF.K(14517)) || text.Equals(XF.K(14524)))
			{
				text = XF.K(14531);
			}
			else if (text.Equals(XF.K(14536)) || text.Equals(XF.K(14543)))
			{
				text = XF.K(14550);
			}
			else if (text.Equals(XF.K(14555)))
			{
				text = XF.K(14562);
			}
			else if (text.Equals(XF.K(14567)))
			{
				text = XF.K(14574);
			}
			else if (text.Equals(XF.K(14579)) || text.Equals(XF.K(14586)))
			{
				text = XF.K(14593);
			}
			else if (text.Equals(XF.K(14598)) || text.Equals(XF.K(14605)))
			{
				text = XF.K(14612);
			}
			else if (text.Equals(XF.K(14617)) || text.Equals(XF.K(14624)))
			{
				text = XF.K(14631);
			}
			else if (text.Equals(XF.K(14636)))
			{
				text = XF.K(14643);
			}
			else if (text.Equals(XF.K(14648)))
			{
				text = XF.K(14655);
			}
			else if (text.Equals(XF.K(14660)) || text.Equals(XF.K(14667)))
			{
				text = XF.K(14674);
			}
			else if (text.Equals(XF.K(14679)))
			{
				text = XF.K(14686);
			}
			return new Java.Util.Locale(text);
		}
	}
}

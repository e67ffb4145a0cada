// Stand-in for Mono.Android: Android.Speech.Tts (TextToSpeech). The stand-in device has one engine,
// Google's, which speaks every language (with its country, when the locale has one) and renders
// nothing: an utterance with an id completes at once.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Runtime;

namespace Android.Speech.Tts
{
	public enum OperationResult
	{
		Success = 0,
		Error = -1
	}

	public enum QueueMode
	{
		Add = 1
	}

	public enum LanguageAvailableResult
	{
		CountryVarAvailable = 2,
		CountryAvailable = 1,
		Available = 0,
		MissingData = -1,
		NotSupported = -2
	}

	public class TextToSpeech : Java.Lang.Object
	{
		private const string DeviceEngine = "com.google.android.tts";

		private IOnUtteranceCompletedListener utteranceListener;
		private bool shutdown;

		public TextToSpeech(Context context, IOnInitListener listener) : this(context, listener, null)
		{
		}

		/// <summary>
		/// Binds to the engine (the default one when the engine is not installed) and tells the
		/// listener, after the constructor has returned, as Android does.
		/// </summary>
		public TextToSpeech(Context context, IOnInitListener listener, string engine)
		{
			if (listener != null)
				Task.Delay(50).ContinueWith(_ => listener.OnInit(OperationResult.Success));
		}

		public IList<EngineInfo> Engines
		{
			get { return new List<EngineInfo> { new EngineInfo(DeviceEngine, "Google Text-to-speech Engine") }; }
		}

		public string DefaultEngine
		{
			get { return DeviceEngine; }
		}

		public LanguageAvailableResult IsLanguageAvailable(Java.Util.Locale loc)
		{
			if (string.IsNullOrEmpty(loc?.Language))
				return LanguageAvailableResult.NotSupported;
			return string.IsNullOrEmpty(loc.Country) ? LanguageAvailableResult.Available : LanguageAvailableResult.CountryAvailable;
		}

		public LanguageAvailableResult SetLanguage(Java.Util.Locale loc)
		{
			return IsLanguageAvailable(loc);
		}

		public OperationResult SetOnUtteranceCompletedListener(IOnUtteranceCompletedListener listener)
		{
			utteranceListener = listener;
			return OperationResult.Success;
		}

		/// <summary>With an utterance id, the utterance completes at once.</summary>
		public OperationResult Speak(string text, [GeneratedEnum] QueueMode queueMode, IDictionary<string, string> @params)
		{
			if (shutdown)
				return OperationResult.Error;
			if (@params != null && @params.TryGetValue(Engine.KeyParamUtteranceId, out var id))
				utteranceListener?.OnUtteranceCompleted(id);
			return OperationResult.Success;
		}

		public void Shutdown()
		{
			shutdown = true;
		}

		public class EngineInfo : Java.Lang.Object
		{
			internal EngineInfo(string name, string label)
			{
				Name = name;
				Label = label;
			}

			public string Name { get; }
			public string Label { get; }
		}

		public static class Engine
		{
			public const string ActionCheckTtsData = "android.speech.tts.engine.CHECK_TTS_DATA";
			public const string ActionInstallTtsData = "android.speech.tts.engine.INSTALL_TTS_DATA";
			public const string ExtraAvailableVoices = "availableVoices";
			public const string ExtraCheckVoiceDataFor = "checkVoiceDataFor";
			public const string ExtraUnavailableVoices = "unavailableVoices";
			internal const string KeyParamUtteranceId = "utteranceId";
		}

		public interface IOnInitListener : IJavaObject
		{
			void OnInit([GeneratedEnum] OperationResult status);
		}

		public interface IOnUtteranceCompletedListener : IJavaObject
		{
			void OnUtteranceCompleted(string utteranceId);
		}
	}
}

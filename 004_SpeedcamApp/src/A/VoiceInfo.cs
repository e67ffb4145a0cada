/*
 * Holds one text-to-speech voice: engine, voice code and installed state, all fixed by the
 * constructor, plus display fields and a selection flag that callers can set. GetLanguage and
 * GetCountry split the voice code on '-'.
 */
using Java.Lang;

namespace A
{
	internal sealed class VoiceInfo : Object
	{
		private string engine;

		private string voiceCode;

		private bool installed;

		private int flagDrawable;

		private string engineName;

		private string langName;

		private string sample;

		private bool isSelected;

		public string Engine
		{
			get
			{
				return engine;
			}
			private set
			{
				engine = value;
			}
		}

		public string VoiceCode
		{
			get
			{
				return voiceCode;
			}
			private set
			{
				voiceCode = value;
			}
		}

		public bool Installed
		{
			get
			{
				return installed;
			}
			private set
			{
				installed = value;
			}
		}

		public int FlagDrawable
		{
			get
			{
				return flagDrawable;
			}
			set
			{
				flagDrawable = value;
			}
		}

		public string EngineName
		{
			get
			{
				return engineName;
			}
			set
			{
				engineName = value;
			}
		}

		public string LangName
		{
			get
			{
				return langName;
			}
			set
			{
				langName = value;
			}
		}

		public string Sample
		{
			get
			{
				return sample;
			}
			set
			{
				sample = value;
			}
		}

		public bool IsSelected
		{
			get
			{
				return isSelected;
			}
			set
			{
				isSelected = value;
			}
		}

		public VoiceInfo(string engine, string voiceCode, bool installed)
			: base()
		{
			Installed = installed;
			Engine = engine;
			VoiceCode = voiceCode;
		}

		/// <summary>
		/// Returns the text before the first '-'. "en-US-x" gives "en". With no '-', or a '-' in
		/// first position, it returns the whole code.
		/// </summary>
		public string GetLanguage()
		{
			int num = VoiceCode.IndexOf('-');
			if (num <= 0)
			{
				return VoiceCode;
			}
			return VoiceCode.Substring(0, num);
		}

		/// <summary>
		/// Returns the second '-'-separated part. "en-US-x" gives "US", "en-GB" gives "GB", and
		/// both "en" and "-US" give an empty string.
		/// </summary>
		public string GetCountry()
		{
			int num = VoiceCode.IndexOf('-');
			if (num > 0)
			{
				string result = VoiceCode.Substring(num + 1);
				num = result.IndexOf('-');
				if (num <= 0)
				{
					return result;
				}
				return result.Substring(0, num);
			}
			return string.Empty;
		}
	}
}

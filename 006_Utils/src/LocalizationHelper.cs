namespace Utils {
    /// <summary>
    /// Static class for loclization helper methods.
    /// </summary>
    public static class LocalizationHelper
    {
        public static bool IsLanguageRTL(string languageCode)
        {
            // Only the exact code "ar" returns true; null, other case or "ar-SA" fall to default.
            switch (languageCode)
            {
                case @"ar": return true;
                default: return false;
            }
        }
	}
}

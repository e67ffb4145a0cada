namespace Utils
{
	/// <summary>
	/// Characters of the app's icon font, shown as text in icon views.
	/// </summary>
	public static class CharacterUtils
	{
		public const string GpsStatusOk = "\ue001";
		public const string GpsStatusOff = "\ue002";
		public const string WarningsDisabled = "\ue003";
	}
}

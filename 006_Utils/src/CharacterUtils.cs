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
		public const string Speedcamera = "\ue004";
		public const string Redlight = "\ue005";
		public const string Police = "\ue006";
		public const string Danger = "\ue007";
		public const string Selected = "\ue008";
		public const string Download = "\ue009";
	}
}

namespace Model
{
	/// <summary>
	/// Base for every map pin; the coordinates are the low-left corner of the pin's square, given
	/// as integers like the camera coordinates.
	/// </summary>
	public abstract class MapPin
	{
		protected MapPin()
		{
		}

		/// <summary>
		/// Unique Id for updateing the map and deciding which pin to discard/create.
		/// </summary>
		public string PinId { get; set; }

		/// <summary>
		/// Latitude of the pin aka low-left corner.
		/// </summary>
		public int Latitude { get; set; }

		/// <summary>
		/// Longitude of the pin aka low-left corner.
		/// </summary>
		public int Longitude { get; set; }

		/// <summary>
		/// Amount of Speedcams in this Square.
		/// </summary>
		public int SpeedcamCount { get; set; }
	}
}

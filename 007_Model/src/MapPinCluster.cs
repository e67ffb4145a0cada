namespace Model
{
	/// <summary>
	/// A MapPinCluster represents multiple speedcams. It provides Not very detailed coverage around a big number of speedcams to show the effect of speedcams on an area.
	/// </summary>
	public class MapPinCluster : MapPin
	{
		/// <summary>
		/// Constructor for de-serializing.
		/// </summary>
		public MapPinCluster()
		{

		}

		#region Properties
		/// <summary>
		/// Type of pin.
		/// </summary>
		public MapPinClusterType PinType { get; set; }

		/// <summary>
		/// Bounding square for this pin.
		/// </summary>
		public GeoSquare BoundingSquare { get; set; }
		#endregion
	}
}

namespace Model
{
	/// <summary>
	/// A single Speedcam shown on the map and directly clickable. Extends the normal MapPin.
	/// </summary>
	public class MapPinCam : MapPin, IMapPinSingleCam
	{
		#region Properties
		/// <summary>
		/// The speedcam that are show here.
		/// </summary>
		public SpeedcamApp Speedcam { get; set; }
		#endregion
	}
}

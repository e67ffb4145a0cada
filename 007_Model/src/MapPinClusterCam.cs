namespace Model
{
	/// <summary>
	/// This class represents the speedcams directly in your mapviewport and directly clickable.
	/// </summary>
	public class MapPinClusterCam : MapPinCluster, IMapPinSingleCam
	{
		#region Properties
		/// <summary>
		/// The speedcam that are show here.
		/// </summary>
		public SpeedcamApp Speedcam { get; set; }
		#endregion
	}
}

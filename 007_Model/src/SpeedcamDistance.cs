namespace Model
{
	/// <summary>
	/// A speedcam at a distance.
	/// With a distance and a speedcam, it represents a speedcam served by the SpeedcamPOIProvider.
	/// </summary>
	public class SpeedcamDistance
	{
		/// <summary>
		/// Starts at double.MaxValue so that a new instance sorts after any measured distance until
		/// one is set.
		/// </summary>
		private double _distance;

		/// <summary>
		/// One possible bearing-difference, therefor as non constant.
		/// </summary>
		public double BearingDiff = double.NaN;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public SpeedcamDistance()
		{
			_distance = double.MaxValue;
			// NaN marks that no bearing difference has been computed yet; comparisons with NaN are
			// always false, so callers need double.IsNaN to test for it.
			BearingDiff = double.NaN;
		}

		/// <summary>
		/// Copy - constructor.
		/// </summary>
		public SpeedcamDistance(SpeedcamDistance speedcam)
		{
			_distance = speedcam._distance;
			BearingDiff = speedcam.BearingDiff;
			// Speedcam is copied into a new SpeedcamApp so that changes to the copy's camera do
			// not reach the original; a null Speedcam in the source throws here.
			Speedcam = new SpeedcamApp(speedcam.Speedcam);
		}

		#region Properties
		/// <summary>
		/// The Speedcam marked with a distance. 
		/// </summary>
		public SpeedcamApp Speedcam { get; set; }

		/// <summary>
		/// The distance from the GPS data fix to our device.
		/// </summary>
		public double Distance
		{
			get
			{
				return _distance;
			}
			set
			{
				// Assigns only on a change; with NaN the inequality is always true, so NaN is
				// written again every time.
				if (_distance != value)
				{
					_distance = value;
				}
			}
		}
		#endregion

		/// <summary>
		/// Unlisted enum values fall back to "DangerousPlace", the same name as the DangerousPlace
		/// case; Traffic maps to "TrafficInformation", not to its enum name.
		/// </summary>
		public static string GetTypeName(SpeedcamTypeEnum type)
		{
			switch (type)
			{
				case SpeedcamTypeEnum.SpeedCamera:
					return "SpeedCamera";
				case SpeedcamTypeEnum.RedLightCamera:
					return "RedLightCamera";
				case SpeedcamTypeEnum.ZoneSpeedCamera:
					return "ZoneSpeedCamera";
				case SpeedcamTypeEnum.SpeedRedLightCamera:
					return "SpeedRedLightCamera";
				case SpeedcamTypeEnum.CopsPlace:
					return "CopsPlace";
				case SpeedcamTypeEnum.InfoCamera:
					return "InfoCamera";
				case SpeedcamTypeEnum.DangerousPlace:
					return "DangerousPlace";
				case SpeedcamTypeEnum.WeightCheck:
					return "WeightCheck";
				case SpeedcamTypeEnum.DistanceCheck:
					return "DistanceCheck";
				case SpeedcamTypeEnum.Traffic:
					return "TrafficInformation";
				case SpeedcamTypeEnum.Closure:
					return "Closure";
				case SpeedcamTypeEnum.Schoolzone:
					return "Schoolzone";
				default:
					return "DangerousPlace";
			}
		}

		public string GetTypeName()
		{
			// Throws when Speedcam is null, as after the default constructor.
			return GetTypeName(Speedcam.Type);
		}
	}
}

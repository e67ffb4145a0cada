namespace Model
{
	/// <summary>
	/// This class is used as a parameter for the service method "SpeedcamRateCheck", which rates a speedcam to the provider.
	/// </summary>
    public class SpeedcamAppRate
    {
        /// <summary>
        /// Action that correlates with the reaction on the page.
        /// </summary>
        public int Action { get; set; }

        /// <summary>
        /// Instance of speedcam that has been reacted on.
        /// </summary>
        public SpeedcamApp Speedcam { get; set; }
    }
}

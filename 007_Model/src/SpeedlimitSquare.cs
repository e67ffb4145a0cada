using System;

namespace Model
{
	/// <summary>
	/// Contains the speedlimit information of road network for a given area.
	/// </summary>
    public class SpeedlimitSquare
    {
        /// <summary>
        /// Parameterless constructor, together with the virtual members, lets a serializer or
        /// mapper create and fill this type; the bounds stay 0 and the strings stay null until they
        /// are set.
        /// </summary>
        public SpeedlimitSquare()
        {
            
        }
        /// <summary>
        /// The id of one building speedlimit information of road network for a given area.
        /// </summary>
        public virtual Guid Id { get; set; }
        /// <summary>
        /// The country code of speedlimit information of road network for a given area.
        /// </summary>
        public virtual string CountryCode { get; set; }

        /// <summary>
        /// The version code of speedlimit information of road network for a given area.
        /// </summary>
        public virtual string VersionCode { get; set; }

        /// <summary>
        /// Latitude from of one building speedlimit information of road network for a given area.
        /// </summary>
        public virtual int LatitudeFrom { get; set; }

        /// <summary>
        /// Latitude To of one building speedlimit information of road network for a given area.
        /// </summary>
        public virtual int LatitudeTo { get; set; }

        /// <summary>
        /// Longitude from of one building speedlimit information of road network for a given area.
        /// </summary>
        public virtual int LongitudeFrom { get; set; }

        /// <summary>
        /// Longitude to of one building speedlimit information of road network for a given area.
        /// </summary>
        public virtual int LongitudeTo { get; set; }
    }
}

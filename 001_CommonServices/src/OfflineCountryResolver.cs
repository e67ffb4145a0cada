/*
 * Resolves an integer latitude and longitude pair to a country code from a hard-coded list of
 * country outlines, with no network access. The constructor fills the private list once.
 * GetCountryCode first filters countries by their bounding box, then runs the ray-casting test in
 * IsInRegion against each border polygon of the countries that remain. Coordinates are plain ints
 * in the same units as the queried values, and the nested Country, Border and Coordinate types
 * only hold that data.
 */
using System.Collections.Generic;
using System.Linq;
using Model;

namespace CommonServices
{
    public class OfflineCountryResolver
    {
        /// <summary>
        /// Holds every country that GetCountryCode searches. Only the constructor fills it, so
        /// adding a country means extending that initializer.
        /// </summary>
        List<Country> countries
        {
            get;
            set;
        }

        public OfflineCountryResolver()
        {
            // The list holds a single country with two border polygons, and a point counts as
            // inside the country if it lies in either one. Each Coordinate is written as
            // (longitude, latitude), which matches the constructor's parameter order, not the
            // order of the properties.
            countries = new List<Country>()
            {
                new Country()
                {
                    CountryCode = "FR",
                    BoundingBox = new GeoSquare
                    {
                        LatitudeFrom = 4126129,
                        LatitudeTo = 5113800,
                        LongitudeFrom = -527687,
                        LongitudeTo = 977439
                    },
                    Regions = new List<Border>(2)
                    {
                        new Border()
                        {
                            // The polygons are left open: IsInRegion pairs the last point with the
                            // first, so the first point does not need to be repeated at the end.
                            Points = new Coordinate[]
                            {
                                new Coordinate(317696,4243761),
                                new Coordinate(200414,4234636),
                                new Coordinate(69445,4284576),
                                new Coordinate(66699,4268243),
                                new Coordinate(-54266, 4279036),
                                new Coordinate(-143118, 4311602),
                                new Coordinate(-181433, 4341003),
                                new Coordinate(-580421,4866194),
                                new Coordinate(-223194, 4989463),
                                new Coordinate(149328,5091688),
                                new Coordinate(249303, 5114834),
                                new Coordinate(272164, 5080940),
                                new Coordinate(370994, 5031740),
                                new Coordinate(417137, 4996535),
                                new Coordinate(483055, 5014874),
                                new Coordinate(487449, 4978126),
                                new Coordinate(551170, 4949667),
                                new Coordinate(676414,4913859),
                                new Coordinate(817039, 4898021),
                                new Coordinate(729148, 4745780),
                                new Coordinate(584129, 4616461),
                                new Coordinate(612693, 4607323),
                                new Coordinate(672020, 4637725),
                                new Coordinate(707176, 4524395),
                                new Coordinate(661033, 4508903),
                                new Coordinate(700841, 4424519),
                                new Coordinate(771154, 4407574),
                                new Coordinate(748126, 4387413),
                                new Coordinate(782054, 4273087),
                            }
                        },
                        new Border()
                        {
                            Points = new Coordinate[]
                            {
                                new Coordinate(925829, 4131082),
                                new Coordinate(976092, 4208599),
                                new Coordinate(950549, 4315109),
                                new Coordinate(832995, 4254701),
                                new Coordinate(868975, 4128399),
                            }
                        }
                    }
                }
            };
        }

        class Country
        {
            public string CountryCode
            {
                get;
                set;
            }
            public List<Border> Regions
            {
                get;
                set;
            }
            public GeoSquare BoundingBox
            {
                get;
                set;
            }
        }

        class Border
        {
            public Coordinate[] Points
            {
                get;
                set;
            }
        }

        class Coordinate
        {
            public int Lat
            {
                get;
                set;
            }
            public int Lon
            {
                get;
                set;
            }
            /// <summary>
            /// Arguments are taken longitude first and latitude second; swapping them at a call
            /// site silently transposes the shape.
            /// </summary>
            public Coordinate(int Lon, int Lat)
            {
                this.Lat = Lat;
                this.Lon = Lon;
            }
        }

        /// <summary>
        /// Gets the Country that contains the requested Location
        /// </summary>
        /// <param name="lat">Latitude</param>
        /// <param name="lon">Longitude</param>
        /// <returns>AIA-Code of the Country or null if not found</returns>
        public string GetCountryCode(int lat, int lon)
        {
            // The query is lazy and runs only when it is enumerated below. The bounding-box
            // comparisons are strict, so a point exactly on a box edge is rejected before any
            // polygon test, and the cheap box check spares the polygon test for points far away.
            // The local name shadows the property, which is still read through this.countries.
            var countries = from Country country in
                                this.countries
                            where lat > country.BoundingBox.LatitudeFrom &&
                                    lat < country.BoundingBox.LatitudeTo &&
                                    lon > country.BoundingBox.LongitudeFrom &&
                                    lon < country.BoundingBox.LongitudeTo
                            where (from Border region in country.Regions
                                   where this.IsInRegion(region.Points, lat, lon)
                                   select country).Any()
                            select country;

            // Returns the code of the first matching country in list order, so if outlines
            // overlapped, earlier entries would win; null follows when none matches.
            foreach (var country in countries)
            {
                return country.CountryCode;
            }

            return null;
        }

        /// <summary>
        /// RayCast algorithm
        /// </summary>
        /// <param name="points">Points of the Region/Polygon</param>
        /// <param name="lat">Rounded Lat of the Point</param>
        /// <param name="lon">Rounded Lon of the Point</param>
        /// <returns></returns>
        bool IsInRegion(Coordinate[] points, int lat, int lon)
        {
            // Ray casting counts how many polygon edges cross a ray running east from the point at
            // its latitude, and an odd count means inside. The array must hold at least one point,
            // because the last one is read before the loop starts.
            Coordinate lower, upper;
            bool inside = false;
            Coordinate previous = new Coordinate(points[points.Length - 1].Lon, points[points.Length - 1].Lat);
            for (int i = 0; i < points.Length; i++)
            {
                Coordinate current = new Coordinate(points[i].Lon, points[i].Lat);
                if (current.Lat > previous.Lat)
                {
                    lower = previous;
                    upper = current;
                }
                else
                {
                    lower = current;
                    upper = previous;
                }
                // True only when the edge straddles the point's latitude, with one end strictly
                // below it and the other at or above it. This half-open rule counts a vertex lying
                // exactly on the ray once and never counts horizontal edges.
                if (current.Lat < lat == lat <= previous.Lat)
                {
                    // Because upper.Lat is greater than lower.Lat here, this tests whether lon is
                    // west of the edge's longitude at lat, cross-multiplied to avoid division,
                    // with products computed in long. Example: with lower at lon 0, lat 0 and
                    // upper at lon 10, lat 10, and lat 5, a lon of 3 gives 30 < 50 and toggles,
                    // while a lon of 7 gives 70 < 50 and does not.
                    if (((long)lon - (long)lower.Lon) * (upper.Lat - lower.Lat)
                         < ((long)upper.Lon - (long)lower.Lon) * (lat - lower.Lat))
                    {
                        inside = !inside;
                    }
                }
                previous = current;
            }
            return inside;
        }
    }
}

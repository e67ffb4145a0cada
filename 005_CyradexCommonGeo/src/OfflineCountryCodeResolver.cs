/*
 * Resolves a latitude/longitude pair to a three-letter country code using polygons read from an
 * embedded binary resource. One shared instance is created lazily. Initialize must run before
 * GetCountryCode: it loads every polygon once into an STR spatial index keyed by bounding boxes.
 * Lookups query that index for candidates, then test exact containment, all under the same lock as
 * loading.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NetTopologySuite.Geometries;
using NetTopologySuite.Index.Strtree;
using System.Reflection;
using System.Text;

namespace Cyradex.Common.Geo
{
    /// <summary>
    /// Used for getting country code for coordinates.
    /// </summary>
    public sealed class OfflineCountryCodeResolver
    {     
        #region private variables

        /// <summary>
        /// Volatile so the unlocked null check in Instance sees a fully constructed object
        /// published by another thread.
        /// </summary>
        private static volatile OfflineCountryCodeResolver _instance;
        private static readonly object _syncRoot = new object();

        /// <summary>
        /// Guards both _tree and _geometryFactory, so loading and lookups never interleave.
        /// </summary>
        private static readonly object _treeLock = new object();
        private STRtree<CountryPolygon> _tree;
        private GeometryFactory _geometryFactory;
        #endregion

        #region constructors

        private OfflineCountryCodeResolver()
        {
            _tree = null;
            _geometryFactory = null;
        }
        #endregion
        
        /// <summary>
        /// Singleton instance.
        /// </summary>
        public static OfflineCountryCodeResolver Instance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once created, the inner
                // test stops two racing threads from each creating one.
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new OfflineCountryCodeResolver();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Loads world polygons. Needs to be called before getting countries.
        /// </summary>
        public void Initialize()
        {
            lock (_treeLock)
            {
                // A failed load leaves _tree null, so a later call tries again.
                if (_tree != null)
                    return; //already loaded

                try
                {
                    var assemblyInfo = GetType().GetTypeInfo().Assembly;
                    // Single throws if zero or several resource names match; the catch below wraps
                    // that.
                    var worldPolygonsResourceName = assemblyInfo.GetManifestResourceNames().Single(r => r.EndsWith("worldpolygons.dat"));
                    using (var resource = assemblyInfo.GetManifestResourceStream(worldPolygonsResourceName))
                    {
                        // SRID 4326 tags geometries as WGS 84 longitude/latitude.
                        _geometryFactory = new GeometryFactory(new PrecisionModel(), 4326);
                        _tree = ReadWorldPolygons(resource, _geometryFactory);
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("Unable to initialize OfflineCountryCodeResolver!", ex);
                }
            }
        }

        /// <summary>
        /// Gets country code for given coordinates.
        /// </summary>
        /// <param name="lat">Coordinate latitude in degrees.</param>
        /// <param name="lon">Coordinate longitude in degrees.</param>
        /// <returns>Three-letter code of the country containing given coordinate.</returns>
        public string GetCountryCode(double lat, double lon)
        {
            lock (_treeLock)
            {
                if (_tree == null || _geometryFactory == null)
                    throw new Exception("OfflineCountryCodeResolver is not initialized!");

                // Coordinate takes X then Y, so longitude goes first: lat 48.2, lon 16.4 becomes X
                // 16.4, Y 48.2.
                Point point = _geometryFactory.CreatePoint(new Coordinate(lon, lat));

                // A point's envelope has zero size, so this returns every polygon whose bounding
                // box covers the point, possibly from several countries.
                IList<CountryPolygon> potentialPolygons = _tree.Query(point.EnvelopeInternal); //quickly get nearby polygons from R-tree
                // No box covers the point, so null is returned instead of a code.
                if (potentialPolygons.Count == 0)
                    return null;

                // Every candidate except the last is tested for containment; the first hit in
                // query order wins.
                for (int i = 0; i < potentialPolygons.Count - 1; i++)
                {
                    CountryPolygon countryPolygon = potentialPolygons[i];
                    if (countryPolygon.Polygon.Contains(point))
                        return countryPolygon.CountryCode;
                }
                
                // Reached when no earlier candidate contains the point or there is one candidate;
                // the last candidate's code is returned without a containment test.
                return potentialPolygons[potentialPolygons.Count - 1].CountryCode;
            }
        }

        /// <summary>
        /// Read country polygons from world polygons file.
        /// </summary>
        /// <param name="stream">The stream containing world polygon data.</param>
        /// <param name="geometryFactory">The geometry factory.</param>
        /// <returns>Spatial index (STR tree) of all country polygons from world polygons file.</returns>
        private static STRtree<CountryPolygon> ReadWorldPolygons(Stream stream, GeometryFactory geometryFactory)
        {
            var tree = new STRtree<CountryPolygon>();

            using (var reader = new BinaryReader(stream))
            {
                // The leading Int32 is read and discarded.
                reader.ReadInt32();
                
                int numCountries = reader.ReadInt32();
                for (int i = 0; i < numCountries; i++)
                {
                    // Each country record starts with exactly three bytes decoded as UTF-8.
                    var countryCode = Encoding.UTF8.GetString(reader.ReadBytes(3), 0, 3);

                    int numPolygons = reader.ReadInt32();
                    for (int j = 0; j < numPolygons; j++)
                    {
                        // A polygon is a count followed by that many X/Y double pairs, forming one
                        // outer ring without holes.
                        int numCoords = reader.ReadInt32();
                        Coordinate[] coords = new Coordinate[numCoords];
                        for (int pointIndex = 0; pointIndex < numCoords; pointIndex++)
                        {
                            double x = reader.ReadDouble();
                            double y = reader.ReadDouble();
                            coords[pointIndex] = new Coordinate(x, y);
                        }

                        // NetTopologySuite requires a closed ring, so each coordinate list must
                        // end with its first point.
                        LinearRing polygonRing = geometryFactory.CreateLinearRing(coords);
                        Polygon polygon = geometryFactory.CreatePolygon(polygonRing);

                        var countryPolygon = new CountryPolygon()
                        {
                            CountryCode = countryCode,
                            Polygon = polygon
                        };
                        
                        // A country with several polygons gets several entries, each with its own
                        // box.
                        tree.Insert(polygon.EnvelopeInternal, countryPolygon);
                    }
                }
            }
            
            // Packs the index once all entries are in; NetTopologySuite rejects inserts after
            // this.
            tree.Build();
            return tree;
        }
        
        #region classes
        /// <summary>
        /// Pairs a polygon with the code of the country record it was read under.
        /// </summary>
        private class CountryPolygon
        {
            public string CountryCode { get; set; }

            public Polygon Polygon { get; set; }
        }
        #endregion
    }
}

/*
 * Groups speed cameras into map pins and works out which pins changed between refreshes.
 * SpeedcamPinCollection holds a set of cameras with no repeated id, filled through UpdateCams, and
 * a dictionary of current pins keyed by PinId. A caller builds a two-dimensional grid of
 * SpeedcamPin cells and passes it to ApplyRegionGrid, which swaps in the new pins and returns the
 * ones to add, update or remove. A pin is identified by its cell's origin and size, and equals
 * another pin only when both the cell and the camera ids match.
 */
namespace CommonServices
{
	using Model;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	public class SpeedcamPin
	{
		public SpeedcamPin()
		{
		}

		public string PinId
		{
			get
			{
				return GetPinId(this.ClusterLatitude, this.ClusterLongitude, this.ClusterLatitudeHeight, this.ClusterLongitudeWidth);
			}
		}

		/// <summary>
		/// The id depends only on the cell, not on its cameras, so a cell keeps its id as cameras
		/// come and go; cell 10, 20 of size 5 by 5 gives "10_20_5_5".
		/// </summary>
		private static string GetPinId(
			int latitude, int longitude, int latitudeHeight, int longitudeWidth)
		{
			return latitude + "_" + longitude + "_" + latitudeHeight + "_" + longitudeWidth;
		}
		public MapPinClusterType PinType
		{
			get
			{
				// Size classes by camera count: 1 is Cam, 2-9 ClusterSmall, 10-19 ClusterMedium, 20 or
				// more ClusterLarge. An empty collection falls through to ClusterLarge.
				if (this.Speedcams.Count == 1)
				{
					return MapPinClusterType.Cam;
				}

				else if (this.Speedcams.Count < 10)
				{
					return MapPinClusterType.ClusterSmall;
				}

				else if (this.Speedcams.Count < 20)
				{
					return MapPinClusterType.ClusterMedium;
				}

				return MapPinClusterType.ClusterLarge;
			}
		}

		public SpeedcamAppCollection Speedcams { get; set; }

		public int ClusterLatitude { get; set; }
		public int ClusterLongitude { get; set; }
		public int ClusterLatitudeHeight { get; set; }
		public int ClusterLongitudeWidth { get; set; }

		public int Latitude
		{
			get
			{
				// The mean is cast to int, which truncates, so cameras at 10 and 13 give 11;
				// Average throws on an empty collection.
				return (int)this.Speedcams.Average(d => d.Latitude);
			}
		}
		public int Longitude
		{
			get
			{
				return (int)this.Speedcams.Average(d => d.Longitude);
			}
		}
		public IList<MapPinCam> ToMapPinCams()
		{
			// Builds one unclustered pin per camera, with the camera id as pin id and a count of
			// 1.
			var mapPinCams =
				this.Speedcams.Select(
					speedcamApp =>
					new MapPinCam
					{
						PinId = speedcamApp.SpeedcamId.ToString(),
						Latitude = speedcamApp.Latitude,
						Longitude = speedcamApp.Longitude,
						SpeedcamCount = 1,
						Speedcam = speedcamApp
					}).ToList();
			return mapPinCams;
		}


		public MapPin ToMapPinCluster()
		{
			// A single-camera cell becomes a MapPinClusterCam that carries that camera, and any
			// other cell becomes a plain MapPinCluster.
			var cluster = PinType == MapPinClusterType.Cam ? new MapPinClusterCam() : new MapPinCluster();
			cluster.PinId = this.PinId;
			cluster.PinType = this.PinType;
			cluster.Latitude = this.Latitude;
			cluster.Longitude = this.Longitude;
			cluster.SpeedcamCount = this.Speedcams.Count;
			if (PinType != MapPinClusterType.Cam)
				if (this.Speedcams.Count > 1)
					cluster.BoundingSquare = this.GetBoundingSquare(this.Speedcams);

			if (PinType == MapPinClusterType.Cam)
				((MapPinClusterCam)cluster).Speedcam = this.Speedcams.First();
			return cluster;
		}

		/// <summary>
		/// The bounds start inverted so the first camera sets both ends; cameras at latitude 5 and
		/// 9 give LatitudeFrom 5 and LatitudeTo 9.
		/// </summary>
		private GeoSquare GetBoundingSquare(SpeedcamAppCollection cams)
		{
			var square = new GeoSquare();
			square.LatitudeFrom = Int32.MaxValue;
			square.LatitudeTo = Int32.MinValue;
			square.LongitudeFrom = Int32.MaxValue;
			square.LongitudeTo = Int32.MinValue;

			foreach (var cam in cams)
			{
				if (cam.Latitude > square.LatitudeTo)
					square.LatitudeTo = cam.Latitude;
				if (cam.Latitude < square.LatitudeFrom)
					square.LatitudeFrom = cam.Latitude;

				if (cam.Longitude > square.LongitudeTo)
					square.LongitudeTo = cam.Longitude;
				if (cam.Longitude < square.LongitudeFrom)
					square.LongitudeFrom = cam.Longitude;
			}

			return square;
		}

		/// <summary>
		/// ApplyRegionGrid uses this test to decide whether a pin whose id still exists must be
		/// reported as updated.
		/// </summary>
		public override bool Equals(object obj)
		{
			var pin = obj as SpeedcamPin;
			if (pin == null)
				return false;

			if (this.PinId != pin.PinId)
				return false;

			return this.Speedcams.Equals(pin.Speedcams);
		}

		public override int GetHashCode()
		{
			// Combines the same two inputs that Equals compares, so equal pins hash the same.
			return (this.PinId + "_" + this.Speedcams.IdsKey).GetHashCode();
		}
	}

	public class SpeedcamAppCollection : IEnumerable<SpeedcamApp>
	{
		/// <summary>
		/// Sorted by SpeedcamId, so Ids and enumeration come out in ascending id order, which
		/// Equals and IdsKey rely on.
		/// </summary>
		private readonly SortedDictionary<int, SpeedcamApp> cams = new SortedDictionary<int, SpeedcamApp>();

		public SpeedcamAppCollection()
		{
		}

		public int Count { get { return cams.Count; } }

		public IEnumerable<int> Ids { get { return cams.Keys; } }

		public void Add(SpeedcamApp cam)
		{
			// A repeated id is ignored, so the first instance is kept even if a later one carries
			// newer data.
			if (cams.ContainsKey(cam.SpeedcamId))
				return;

			cams.Add(cam.SpeedcamId, cam);
		}
		public void Remove(SpeedcamApp cam)
		{
			if (cams.ContainsKey(cam.SpeedcamId))
				cams.Remove(cam.SpeedcamId);

		}

		public override bool Equals(object obj)
		{
			var other = obj as SpeedcamAppCollection;
			if (other == null)
				return false;

			if (this.Count != other.Count)
				return false;

			// Both key sequences are sorted, so this compares the sets of ids; the camera data
			// itself is not compared.
			return this.Ids.SequenceEqual(other.Ids);
		}

		public override int GetHashCode()
		{
			return this.IdsKey.GetHashCode();
		}
		public IEnumerator<SpeedcamApp> GetEnumerator()
		{
			return this.cams.Values.GetEnumerator();
		}

		internal string IdsKey
		{
			// Ids 3, 7 and 12 give "3_7_12".
			get { return string.Join("_", this.Ids.Select(id => id.ToString()).ToArray()); }
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.cams.Values.GetEnumerator();
		}
	}

	public class SpeedcamPinCollection : IEnumerable<SpeedcamPin>
	{
		private readonly SpeedcamAppCollection cams = new SpeedcamAppCollection();

		private Dictionary<string, SpeedcamPin> pins = new Dictionary<string, SpeedcamPin>();
		
		public SpeedcamPinCollection()
		{
		}

		public IEnumerable<SpeedcamApp> Cams { get { return this.cams; } }

		public void UpdateCams(
			IEnumerable<SpeedcamApp> speedcamsToAdd,
			IEnumerable<SpeedcamApp> speedcamsToRemove)
		{
			// Additions run before removals, so a camera listed in both ends up removed.
			foreach (var speedcam in speedcamsToAdd)
				this.cams.Add(speedcam);

			foreach (var speedcam in speedcamsToRemove)
				this.cams.Remove(speedcam);
		}

		public IList<SpeedcamPin> ClearPins()
		{
			// Returns a snapshot and then empties the pins, so the next ApplyRegionGrid reports
			// every pin as an add.
			var pins = this.pins.Values.ToList();
			this.pins.Clear();
			return pins;
		}

		public Changes ApplyRegionGrid(SpeedcamPin[,] regionGrid)
		{
			///convert the array to a dictionary
			var newCollection = new Dictionary<string, SpeedcamPin>(regionGrid.Length);
			// Null cells are skipped, and two cells with the same PinId make Add throw.
			for (int i = 0; i < regionGrid.GetLength(0); i++)
			{
				for (int j = 0; j < regionGrid.GetLength(1); j++)
				{
					if (regionGrid[i, j] == null) continue;
					newCollection.Add(regionGrid[i, j].PinId, regionGrid[i, j]);
				}
			}

			var pinsToRemove = new List<SpeedcamPin>();
			var pinsToUpdate = new List<SpeedcamPin>();
			var pinsToAdd = new List<SpeedcamPin>();
			var oldPins = new List<SpeedcamPin>(this.pins.Values);

			// A new id is an add, and a known id with a different camera set is an update;
			// unchanged pins are not reported.
			foreach (var newPin in newCollection.Values)
			{
				if (this.pins.ContainsKey(newPin.PinId) == false)
				{
					pinsToAdd.Add(newPin);
					continue;
				}

				var oldPin = this.pins[newPin.PinId];
				if (newPin.Equals(oldPin) == false)
				{
					pinsToUpdate.Add(newPin);
					continue;
				}
			}

			foreach (var oldPin in oldPins)
			{
				if (newCollection.ContainsKey(oldPin.PinId) == false)
					pinsToRemove.Add(oldPin);
			}

			// The new dictionary replaces the old one outright, so the next call compares against
			// this grid.
			this.pins = newCollection;
			return new Changes
			{
				PinsToRemove = pinsToRemove,
				PinsToUpdate = pinsToUpdate,
				PinsToAdd = pinsToAdd,
			};
		}


		public class Changes
		{
			public IList<SpeedcamPin> PinsToRemove { get; set; }

			public IList<SpeedcamPin> PinsToUpdate { get; set; }

			public IList<SpeedcamPin> PinsToAdd { get; set; }
		}

		public IEnumerator<SpeedcamPin> GetEnumerator()
		{
			return this.pins.Values.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.pins.Values.GetEnumerator();
		}
	}
}

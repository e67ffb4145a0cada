/*
 * Stores the user's saved places as one JSON string per place in user settings. PlaceData is a
 * single place: an id, a name, a type, a position (NaN means unknown) and the last route info. The
 * manager loads these strings into an in-memory list, edits that list and writes the whole list
 * back. AddPlace changes only memory, so SavePlaces or SavePlace must follow for a change to
 * persist.
 */
using System.Collections.Generic;
using System.Linq;
using AndroidServices;
using Model;

using Java.Lang;

using Newtonsoft.Json;

using String = System.String;

namespace SpeedcamApp.Widget
{
    [Preserve(AllMembers = true)]
    public class PlaceData
    {
        public string PlaceId;

        public string Name;

        /// <summary>
        /// Not serialized, so every place reloaded from settings has Refresh set to false.
        /// </summary>
        [JsonIgnore]
        public bool Refresh; // Refresh flag is used to inform which place was clicked on

        public PlaceType Type;

        /// <summary>
        /// NaN marks a position that is not known yet, and IsValidPosition reports false until both
        /// coordinates are set.
        /// </summary>
        public double Lat = double.NaN;

        public double Lon = double.NaN;

        public RouteInfo LastRouteInfo;

        public PlaceData(string id, string desc, PlaceType type)
        {
            PlaceId = id;
            Name = desc;
            Type = type;
        }

        public string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Returns null on any deserialization error instead of throwing.
        /// </summary>
        public static PlaceData CreateFromJson(string jsonObj)
        {
            try {
                return JsonConvert.DeserializeObject<PlaceData>(jsonObj);
            } catch {
                return null;
            }
        }

        public bool IsValidPosition()
        {
            return !double.IsNaN(Lat) && !double.IsNaN(Lon);
        }

        public bool HasRoute()
        {
            return LastRouteInfo != null;
        }
    }

    /// <summary>
    /// Owns the list loaded from settings. The constructor fills it right away through
    /// UpdatePlaces.
    /// </summary>
    public class PlaceDataManager : Object
    {
        private readonly List<PlaceData> mPlaceData;

        private readonly UserSettingsManager mSettings;

        public PlaceDataManager(Android.Content.Context context)
        {
            mSettings = new UserSettingsManager(new Android.Content.ContextWrapper(context));
            mPlaceData = new List<PlaceData>();
            UpdatePlaces();
        }

        public List<PlaceData> GetPlaces()
        {
            // Returns the live list itself, so callers that change it change the manager's state.
            return mPlaceData;
        }

        // We can have only one home and work
        public void AddPlace(string placeId, string placeDesc, PlaceType type)
        {
            // A null or empty id is ignored.
            if (string.IsNullOrEmpty(placeId)) // Do not add invalid place Id
                return;

            // Example: Home with id A exists. Adding Home with id B replaces the whole entry,
            // which drops its coordinates and route. Adding Home with id A only renames it. A
            // place of any other type is renamed when its type and id both match, and appended
            // otherwise.
            for (int i = 0; i < mPlaceData.Count; i++) {
                if (mPlaceData[i].Type == type) {
                    // Change place if it is HOME or WORK
                    if (type == PlaceType.Home || type == PlaceType.Work) {
                        // Check if we are not adding same place again
                        if (!mPlaceData[i].PlaceId.Equals(placeId)) {
                            mPlaceData[i] = new PlaceData(placeId, placeDesc, type);
                        } else {
                            mPlaceData[i].Name = placeDesc;
                        }
                        return;

                        // if custom place is selected with the same id, just change it's name
                    } else {
                        if (mPlaceData[i].PlaceId.Equals(placeId)) {
                            mPlaceData[i].Name = placeDesc;
                            mPlaceData[i].Type = type;
                            return;
                        }
                    }
                }
            }

            // Reached only when no replace or rename happened above.
            mPlaceData.Add(new PlaceData (placeId, placeDesc, type));
        }

        /// <summary>
        /// Replaces the entry with the same id and then persists the whole list. If no id matches,
        /// the list is saved unchanged.
        /// </summary>
        public void SavePlace(PlaceData place)
        {
            if (place == null) {
                return;
            }

            for (int i = 0; i < mPlaceData.Count; i++) {
                if (mPlaceData[i].PlaceId.Equals(place.PlaceId)) {
                    mPlaceData[i] = place;
                    break;
                }
            }

            SavePlaces();
        }

        /// <summary>
        /// Replaces the stored collection with the JSON of every place in the current order.
        /// </summary>
        public void SavePlaces()
        {
            ICollection<string> places = new System.Collections.ObjectModel.Collection<string>();
            foreach (PlaceData data in mPlaceData) {
                string tmp = data.ToJson();
                places.Add(tmp);
            }
            mSettings.Places = places;
        }

        public IEnumerable<PlaceData> GetPlaces(PlaceType type)
        {
            return mPlaceData.Where(data => data.Type == type);
        }

        /// <summary>
        /// Discards unsaved in-memory changes and rebuilds the list from settings.
        /// </summary>
        public void UpdatePlaces()
        {
            mPlaceData.Clear();
            ICollection<string> placesCollection = mSettings.Places;
            if (placesCollection != null) {
                foreach (string item in placesCollection) {
                    // Entries that fail to parse are skipped.
                    PlaceData data = PlaceData.CreateFromJson(item);
                    if (data != null)
                        mPlaceData.Add(data);
                }
            }
        }

        public ICollection<string> GetPlacesCollection ()
        {
            return mSettings.Places;
        }
    }
}

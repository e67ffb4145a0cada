/*
 * Keeps user-added speed cameras in a static list that is loaded from the settings string on
 * construction and written back after every add or remove. Lookups filter that list by an
 * inclusive latitude and longitude box and return a copy. Each entry gets a negative id from a
 * shared counter and is marked offline.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Contracts;
using Model;

namespace CommonServices
{
    public class PersonalSpeedcamProvider
    {
        private IUserSettingsManager settingsManager;

        /// <summary>
        /// Static, so all instances share one list, and each new instance replaces it with a fresh
        /// parse.
        /// </summary>
        private static List<SpeedcamApp> speedcams;

        /// <summary>
        /// Counts down from -1, so ids run -1, -2, -3 and keep counting down across re-parses
        /// instead of restarting.
        /// </summary>
        private static int nextSpeedcamId = -1;

        public PersonalSpeedcamProvider(IUserSettingsManager userSettingsManager)
        {
            settingsManager = userSettingsManager;
            speedcams = Parse(userSettingsManager.PersonalSpeedcamsData);
        }

        internal IEnumerable<SpeedcamApp> GetSpeedcams(GeoSquare square)
        {
            return GetSpeedcams(square.LatitudeFrom, square.LatitudeTo, square.LongitudeFrom, square.LongitudeTo);
        }

        internal IEnumerable<SpeedcamApp> GetSpeedcams(int latitudeFrom, int latitudeTo, int longitudeFrom, int longitudeTo)
        {
            return speedcams.Where((SpeedcamApp speedcam) => speedcam.Latitude >= latitudeFrom && speedcam.Latitude <= latitudeTo && speedcam.Longitude >= longitudeFrom && speedcam.Longitude <= longitudeTo).ToList();
        }

        internal void AddSpeedcam(SpeedcamTypeEnum type, int latitude, int longitude)
        {
            speedcams.Add(new SpeedcamApp
            {
                SpeedcamId = nextSpeedcamId--,
                IsOffline = true,
                Type = type,
                Latitude = latitude,
                Longitude = longitude
            });
            settingsManager.PersonalSpeedcamsData = Serialize(speedcams);
        }

        internal void RemoveSpeedcam(int latitude, int longitude)
        {
            // Removes every camera at exactly this point, whatever its type.
            speedcams.RemoveAll((SpeedcamApp speedcam) => speedcam.Latitude == latitude && speedcam.Longitude == longitude);
            settingsManager.PersonalSpeedcamsData = Serialize(speedcams);
        }

        private string Serialize(List<SpeedcamApp> list)
        {
            StringBuilder stringBuilder = new StringBuilder();
            for (int i = 0; i < list.Count; i++)
            {
                stringBuilder.AppendFormat(A.TH.F(1003), (int)list[i].Type, list[i].Latitude, list[i].Longitude);
                // A separator goes only between entries: three cameras give two separators, and an
                // empty list gives an empty string.
                if (i + 1 < list.Count)
                {
                    stringBuilder.Append(A.TH.F(1026));
                }
            }
            return stringBuilder.ToString();
        }

        private List<SpeedcamApp> Parse(string data)
        {
            string[] array = data.Split(';');
            List<SpeedcamApp> list = new List<SpeedcamApp>(array.Count());
            string[] array2 = array;
            foreach (string text in array2)
            {
                string[] array3 = text.Split(',');
                // Entries without exactly three comma fields are skipped, so an empty settings
                // string yields an empty list; a field that is not an integer makes int.Parse
                // throw.
                if (array3.Length == 3)
                {
                    list.Add(new SpeedcamApp
                    {
                        SpeedcamId = nextSpeedcamId--,
                        Type = (SpeedcamTypeEnum)int.Parse(array3[0]),
                        Latitude = int.Parse(array3[1]),
                        Longitude = int.Parse(array3[2]),
                        IsOffline = true
                    });
                }
            }
            return list;
        }
    }
}

/*
 * Turns client data into upload form. PrepareProperties builds a key-to-value map whose values are
 * each wrapped by Quote. SerializeFcdEntities packs entities into fixed-layout binary records,
 * which BinaryWriter writes little-endian. ConvertNetworkType maps the network enum to a one-byte
 * code. Key names, fixed values and the delimiter all come from StringTable.
 */
using Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Utils
{
	public class FcdUtils
	{
		/// <summary>
		/// Two values are fixed table strings and two are empty, so only the six arguments vary. A
		/// null argument still yields just the two delimiters, because concatenation treats null as
		/// empty.
		/// </summary>
		public static Dictionary<string, string> PrepareProperties(string deviceId, string appVersion, string platform, string deviceName, string osVersion, string advertisingId)
		{
			return new Dictionary<string, string>
			{
				{
					StringTable.Get(1227),
					Quote(StringTable.Get(1230))
				},
				{
					StringTable.Get(1233),
					Quote(deviceId)
				},
				{
					StringTable.Get(1236),
					Quote(StringTable.Get(1239))
				},
				{
					StringTable.Get(1246),
					Quote(appVersion)
				},
				{
					StringTable.Get(1249),
					Quote(platform)
				},
				{
					StringTable.Get(1252),
					Quote(string.Empty)
				},
				{
					StringTable.Get(1255),
					Quote(deviceName)
				},
				{
					StringTable.Get(1258),
					Quote(osVersion)
				},
				{
					StringTable.Get(1261),
					Quote(advertisingId)
				},
				{
					StringTable.Get(1264),
					Quote(string.Empty)
				}
			};
		}

		public static byte[] SerializeFcdEntities(IEnumerable<FcdEntity> fcdEntities)
		{
			using (MemoryStream memoryStream = new MemoryStream())
			{
				using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream, Encoding.UTF8))
				{
					foreach (FcdEntity current in fcdEntities)
					{
						// Math.Round uses banker's rounding, and Convert.ToInt16 throws beyond the
						// short range. A bearing of 359.6 rounds to 360, which is folded to 0 so
						// stored bearings stay in 0 to 359.
						short num = Convert.ToInt16(Math.Round(current.Bearing));
						if (num == 360)
						{
							num = 0;
						}
						short num2 = Convert.ToInt16(Math.Round(current.ComputedBearing));
						if (num2 == 360)
						{
							num2 = 0;
						}
						binaryWriter.Write(CyradexTime.ConvertFromDateTime(current.SyncDate));
						binaryWriter.Write(CyradexTime.ConvertFromDateTime(current.SensorDate));
						binaryWriter.Write(CyradexTime.ConvertFromDateTime(current.LocalDate));
						// Degrees are stored as fixed-point integers with five decimals, so
						// 2.35222 becomes 235222.
						binaryWriter.Write(Convert.ToInt32(Math.Round(current.Longitude * 100000.0)));
						binaryWriter.Write(Convert.ToInt32(Math.Round(current.Latitude * 100000.0)));
						binaryWriter.Write(Convert.ToInt16(Math.Round(current.Speed)));
						binaryWriter.Write(num);
						// CountryCode needs at least three characters. Each is cast to a single
						// byte, and a zero byte pads the field to four.
						binaryWriter.Write((byte)current.CountryCode[0]);
						binaryWriter.Write((byte)current.CountryCode[1]);
						binaryWriter.Write((byte)current.CountryCode[2]);
						binaryWriter.Write((byte)0);
						binaryWriter.Write(Convert.ToInt16(Math.Round(current.Altitude)));
						binaryWriter.Write(Convert.ToInt16(Math.Round(current.HorizontalAccuracy)));
						binaryWriter.Write(Convert.ToInt16(Math.Round(current.VerticalAccuracy)));
						binaryWriter.Write(Convert.ToInt16(Math.Round(current.ComputedSpeed)));
						binaryWriter.Write(num2);
						binaryWriter.Write((byte)current.Foreground);
						binaryWriter.Write(current.NetworkType);
					}
				}
				// The array is read after the writer is disposed, so buffered output has been
				// flushed. ToArray still works on a closed MemoryStream, and an empty sequence
				// gives an empty array.
				return memoryStream.ToArray();
			}
		}

		/// <summary>
		/// The wire codes are not in enum order: Wifi is 0, Offline is 1, MobileNetwork is 2, and any
		/// other value is 3.
		/// </summary>
		public static byte ConvertNetworkType(NetworkTypeEnum networkType)
		{
			byte result;
			switch (networkType)
			{
			case NetworkTypeEnum.Wifi:
				result = 0;
				break;
			case NetworkTypeEnum.MobileNetwork:
				result = 2;
				break;
			case NetworkTypeEnum.Offline:
				result = 1;
				break;
			default:
				result = 3;
				break;
			}
			return result;
		}

		private static string Quote(string value)
		{
			return StringTable.Get(1267) + value + StringTable.Get(1267);
		}
	}
}

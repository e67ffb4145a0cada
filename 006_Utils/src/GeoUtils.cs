/*
 * Geographic helpers: degrees to and from a five-decimal fixed-point integer form, great-circle
 * distances, boxes around a point, degree-minute-second text, angle differences, and per-country
 * unit system, speed sign style and three-letter code. Country data sits in three static
 * collections filled once from StringTable. The code map is filled by its field initializer, which
 * runs before the static constructor fills the two lists. Both distance methods scale their inputs
 * to radians and share the private Haversine. GetSquareByRadius uses the same meters-per-degree
 * series that GetMetersPerDegreeLat and GetMetersPerDegreeLon expose.
 */
using Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Utils
{
	public static class GeoUtils
	{
		/// <summary>
		/// GetUnitSystem searches this list with a lowercased code, so an entry only matches if it
		/// is stored in lowercase.
		/// </summary>
		private static List<string> ImperialCountries;

		/// <summary>
		/// Holds the same table strings as ImperialCountries except its first one.
		/// GetSpeedLimitSignType consults it only after its single Canada code check.
		/// </summary>
		private static List<string> UnitedKingdomSignCountries;

		/// <summary>
		/// Exact, case-sensitive map from two-letter to three-letter codes, read by
		/// ConvertCountryIso2ToIso3. The collection initializer calls Add, so a repeated key would
		/// throw during type initialization and make every later GeoUtils call fail.
		/// </summary>
		private static readonly Dictionary<string, string> Iso2ToIso3 = new Dictionary<string, string>
		{
			{
				StringTable.Get(1705),
				StringTable.Get(1710)
			},
			{
				StringTable.Get(1717),
				StringTable.Get(1722)
			},
			{
				StringTable.Get(1729),
				StringTable.Get(1734)
			},
			{
				StringTable.Get(1741),
				StringTable.Get(1746)
			},
			{
				StringTable.Get(1753),
				StringTable.Get(1758)
			},
			{
				StringTable.Get(1765),
				StringTable.Get(1770)
			},
			{
				StringTable.Get(1777),
				StringTable.Get(1782)
			},
			{
				StringTable.Get(1789),
				StringTable.Get(1794)
			},
			{
				StringTable.Get(1801),
				StringTable.Get(1806)
			},
			{
				StringTable.Get(1813),
				StringTable.Get(1818)
			},
			{
				StringTable.Get(1825),
				StringTable.Get(1830)
			},
			{
				StringTable.Get(1837),
				StringTable.Get(1842)
			},
			{
				StringTable.Get(1849),
				StringTable.Get(1854)
			},
			{
				StringTable.Get(1861),
				StringTable.Get(1866)
			},
			{
				StringTable.Get(1873),
				StringTable.Get(1878)
			},
			{
				StringTable.Get(1885),
				StringTable.Get(1890)
			},
			{
				StringTable.Get(1897),
				StringTable.Get(1902)
			},
			{
				StringTable.Get(1909),
				StringTable.Get(1914)
			},
			{
				StringTable.Get(1921),
				StringTable.Get(1926)
			},
			{
				StringTable.Get(1933),
				StringTable.Get(1938)
			},
			{
				StringTable.Get(1945),
				StringTable.Get(1950)
			},
			{
				StringTable.Get(1957),
				StringTable.Get(1962)
			},
			{
				StringTable.Get(1969),
				StringTable.Get(1974)
			},
			{
				StringTable.Get(1981),
				StringTable.Get(1986)
			},
			{
				StringTable.Get(1993),
				StringTable.Get(1998)
			},
			{
				StringTable.Get(2005),
				StringTable.Get(2010)
			},
			{
				StringTable.Get(2017),
				StringTable.Get(2022)
			},
			{
				StringTable.Get(2029),
				StringTable.Get(2034)
			},
			{
				StringTable.Get(2041),
				StringTable.Get(2046)
			},
			{
				StringTable.Get(2053),
				StringTable.Get(2058)
			},
			{
				StringTable.Get(2065),
				StringTable.Get(2070)
			},
			{
				StringTable.Get(2077),
				StringTable.Get(2082)
			},
			{
				StringTable.Get(2089),
				StringTable.Get(2094)
			},
			{
				StringTable.Get(2101),
				StringTable.Get(2106)
			},
			{
				StringTable.Get(2113),
				StringTable.Get(2118)
			},
			{
				StringTable.Get(2125),
				StringTable.Get(2130)
			},
			{
				StringTable.Get(2137),
				StringTable.Get(2142)
			},
			{
				StringTable.Get(2149),
				StringTable.Get(2154)
			},
			{
				StringTable.Get(2161),
				StringTable.Get(2166)
			},
			{
				StringTable.Get(2173),
				StringTable.Get(2178)
			},
			{
				StringTable.Get(2185),
				StringTable.Get(2190)
			},
			{
				StringTable.Get(2197),
				StringTable.Get(2202)
			},
			{
				StringTable.Get(2209),
				StringTable.Get(2214)
			},
			{
				StringTable.Get(2221),
				StringTable.Get(2226)
			},
			{
				StringTable.Get(2233),
				StringTable.Get(2238)
			},
			{
				StringTable.Get(2245),
				StringTable.Get(2250)
			},
			{
				StringTable.Get(2257),
				StringTable.Get(2262)
			},
			{
				StringTable.Get(2269),
				StringTable.Get(2274)
			},
			{
				StringTable.Get(2281),
				StringTable.Get(2286)
			},
			{
				StringTable.Get(2293),
				StringTable.Get(2298)
			},
			{
				StringTable.Get(2305),
				StringTable.Get(2310)
			},
			{
				StringTable.Get(2317),
				StringTable.Get(2322)
			},
			{
				StringTable.Get(2329),
				StringTable.Get(2334)
			},
			{
				StringTable.Get(2341),
				StringTable.Get(2346)
			},
			{
				StringTable.Get(2353),
				StringTable.Get(2358)
			},
			{
				StringTable.Get(2365),
				StringTable.Get(2370)
			},
			{
				StringTable.Get(2377),
				StringTable.Get(2382)
			},
			{
				StringTable.Get(2389),
				StringTable.Get(2394)
			},
			{
				StringTable.Get(2401),
				StringTable.Get(2406)
			},
			{
				StringTable.Get(2413),
				StringTable.Get(2418)
			},
			{
				StringTable.Get(2425),
				StringTable.Get(2430)
			},
			{
				StringTable.Get(2437),
				StringTable.Get(2442)
			},
			{
				StringTable.Get(2449),
				StringTable.Get(2454)
			},
			{
				StringTable.Get(2461),
				StringTable.Get(2466)
			},
			{
				StringTable.Get(2473),
				StringTable.Get(2478)
			},
			{
				StringTable.Get(2485),
				StringTable.Get(2490)
			},
			{
				StringTable.Get(2497),
				StringTable.Get(2502)
			},
			{
				StringTable.Get(2509),
				StringTable.Get(2514)
			},
			{
				StringTable.Get(2521),
				StringTable.Get(2526)
			},
			{
				StringTable.Get(2533),
				StringTable.Get(2538)
			},
			{
				StringTable.Get(2545),
				StringTable.Get(2550)
			},
			{
				StringTable.Get(2557),
				StringTable.Get(2562)
			},
			{
				StringTable.Get(2569),
				StringTable.Get(2574)
			},
			{
				StringTable.Get(2581),
				StringTable.Get(2586)
			},
			{
				StringTable.Get(2593),
				StringTable.Get(2598)
			},
			{
				StringTable.Get(2605),
				StringTable.Get(2610)
			},
			{
				StringTable.Get(2617),
				StringTable.Get(2622)
			},
			{
				StringTable.Get(2629),
				StringTable.Get(2634)
			},
			{
				StringTable.Get(2641),
				StringTable.Get(2646)
			},
			{
				StringTable.Get(2653),
				StringTable.Get(2658)
			},
			{
				StringTable.Get(2665),
				StringTable.Get(2670)
			},
			{
				StringTable.Get(2677),
				StringTable.Get(2682)
			},
			{
				StringTable.Get(2689),
				StringTable.Get(2694)
			},
			{
				StringTable.Get(2701),
				StringTable.Get(2706)
			},
			{
				StringTable.Get(2713),
				StringTable.Get(2718)
			},
			{
				StringTable.Get(2725),
				StringTable.Get(2730)
			},
			{
				StringTable.Get(2737),
				StringTable.Get(2742)
			},
			{
				StringTable.Get(2749),
				StringTable.Get(2754)
			},
			{
				StringTable.Get(2761),
				StringTable.Get(2766)
			},
			{
				StringTable.Get(2773),
				StringTable.Get(2778)
			},
			{
				StringTable.Get(2785),
				StringTable.Get(2790)
			},
			{
				StringTable.Get(2797),
				StringTable.Get(2802)
			},
			{
				StringTable.Get(2809),
				StringTable.Get(2814)
			},
			{
				StringTable.Get(2821),
				StringTable.Get(2826)
			},
			{
				StringTable.Get(2833),
				StringTable.Get(2838)
			},
			{
				StringTable.Get(2845),
				StringTable.Get(2850)
			},
			{
				StringTable.Get(2857),
				StringTable.Get(2862)
			},
			{
				StringTable.Get(2869),
				StringTable.Get(2874)
			},
			{
				StringTable.Get(2881),
				StringTable.Get(2886)
			},
			{
				StringTable.Get(2893),
				StringTable.Get(2898)
			},
			{
				StringTable.Get(2905),
				StringTable.Get(2910)
			},
			{
				StringTable.Get(2917),
				StringTable.Get(2922)
			},
			{
				StringTable.Get(2929),
				StringTable.Get(2934)
			},
			{
				StringTable.Get(2941),
				StringTable.Get(2946)
			},
			{
				StringTable.Get(2953),
				StringTable.Get(2958)
			},
			{
				StringTable.Get(2965),
				StringTable.Get(2970)
			},
			{
				StringTable.Get(2977),
				StringTable.Get(2982)
			},
			{
				StringTable.Get(2989),
				StringTable.Get(2994)
			},
			{
				StringTable.Get(3001),
				StringTable.Get(3006)
			},
			{
				StringTable.Get(3013),
				StringTable.Get(3018)
			},
			{
				StringTable.Get(3025),
				StringTable.Get(3030)
			},
			{
				StringTable.Get(3037),
				StringTable.Get(3042)
			},
			{
				StringTable.Get(3049),
				StringTable.Get(3054)
			},
			{
				StringTable.Get(3061),
				StringTable.Get(3066)
			},
			{
				StringTable.Get(3073),
				StringTable.Get(3078)
			},
			{
				StringTable.Get(3085),
				StringTable.Get(3090)
			},
			{
				StringTable.Get(3097),
				StringTable.Get(3102)
			},
			{
				StringTable.Get(3109),
				StringTable.Get(3114)
			},
			{
				StringTable.Get(3121),
				StringTable.Get(3126)
			},
			{
				StringTable.Get(3133),
				StringTable.Get(3138)
			},
			{
				StringTable.Get(3145),
				StringTable.Get(3150)
			},
			{
				StringTable.Get(3157),
				StringTable.Get(3162)
			},
			{
				StringTable.Get(3169),
				StringTable.Get(3174)
			},
			{
				StringTable.Get(3181),
				StringTable.Get(3186)
			},
			{
				StringTable.Get(3193),
				StringTable.Get(3198)
			},
			{
				StringTable.Get(3205),
				StringTable.Get(3210)
			},
			{
				StringTable.Get(3217),
				StringTable.Get(3222)
			},
			{
				StringTable.Get(3229),
				StringTable.Get(3234)
			},
			{
				StringTable.Get(3241),
				StringTable.Get(3246)
			},
			{
				StringTable.Get(3253),
				StringTable.Get(3258)
			},
			{
				StringTable.Get(3265),
				StringTable.Get(3270)
			},
			{
				StringTable.Get(3277),
				StringTable.Get(3282)
			},
			{
				StringTable.Get(3289),
				StringTable.Get(3294)
			},
			{
				StringTable.Get(3301),
				StringTable.Get(3306)
			},
			{
				StringTable.Get(3313),
				StringTable.Get(3318)
			},
			{
				StringTable.Get(3325),
				StringTable.Get(3330)
			},
			{
				StringTable.Get(3337),
				StringTable.Get(3342)
			},
			{
				StringTable.Get(3349),
				StringTable.Get(3354)
			},
			{
				StringTable.Get(3361),
				StringTable.Get(3366)
			},
			{
				StringTable.Get(3373),
				StringTable.Get(3378)
			},
			{
				StringTable.Get(3385),
				StringTable.Get(3390)
			},
			{
				StringTable.Get(3397),
				StringTable.Get(3402)
			},
			{
				StringTable.Get(3409),
				StringTable.Get(3414)
			},
			{
				StringTable.Get(3421),
				StringTable.Get(3426)
			},
			{
				StringTable.Get(3433),
				StringTable.Get(3438)
			},
			{
				StringTable.Get(3445),
				StringTable.Get(3450)
			},
			{
				StringTable.Get(3457),
				StringTable.Get(3462)
			},
			{
				StringTable.Get(3469),
				StringTable.Get(3474)
			},
			{
				StringTable.Get(3481),
				StringTable.Get(3486)
			},
			{
				StringTable.Get(3493),
				StringTable.Get(3498)
			},
			{
				StringTable.Get(3505),
				StringTable.Get(3510)
			},
			{
				StringTable.Get(3517),
				StringTable.Get(3522)
			},
			{
				StringTable.Get(3529),
				StringTable.Get(3534)
			},
			{
				StringTable.Get(3541),
				StringTable.Get(3546)
			},
			{
				StringTable.Get(3553),
				StringTable.Get(3558)
			},
			{
				StringTable.Get(3565),
				StringTable.Get(3570)
			},
			{
				StringTable.Get(3577),
				StringTable.Get(3582)
			},
			{
				StringTable.Get(3589),
				StringTable.Get(3594)
			},
			{
				StringTable.Get(3601),
				StringTable.Get(3606)
			},
			{
				StringTable.Get(3613),
				StringTable.Get(3618)
			},
			{
				StringTable.Get(3625),
				StringTable.Get(3630)
			},
			{
				StringTable.Get(3637),
				StringTable.Get(3642)
			},
			{
				StringTable.Get(3649),
				StringTable.Get(3654)
			},
			{
				StringTable.Get(3661),
				StringTable.Get(3666)
			},
			{
				StringTable.Get(3673),
				StringTable.Get(3678)
			},
			{
				StringTable.Get(3685),
				StringTable.Get(3690)
			},
			{
				StringTable.Get(3697),
				StringTable.Get(3702)
			},
			{
				StringTable.Get(3709),
				StringTable.Get(3714)
			},
			{
				StringTable.Get(3721),
				StringTable.Get(3726)
			},
			{
				StringTable.Get(3733),
				StringTable.Get(3738)
			},
			{
				StringTable.Get(3745),
				StringTable.Get(3750)
			},
			{
				StringTable.Get(3757),
				StringTable.Get(3762)
			},
			{
				StringTable.Get(3769),
				StringTable.Get(3774)
			},
			{
				StringTable.Get(3781),
				StringTable.Get(3786)
			},
			{
				StringTable.Get(3793),
				StringTable.Get(3798)
			},
			{
				StringTable.Get(3805),
				StringTable.Get(3810)
			},
			{
				StringTable.Get(3817),
				StringTable.Get(3822)
			},
			{
				StringTable.Get(3829),
				StringTable.Get(3834)
			},
			{
				StringTable.Get(3841),
				StringTable.Get(3846)
			},
			{
				StringTable.Get(3853),
				StringTable.Get(3858)
			},
			{
				StringTable.Get(3865),
				StringTable.Get(3870)
			},
			{
				StringTable.Get(3877),
				StringTable.Get(3882)
			},
			{
				StringTable.Get(3889),
				StringTable.Get(3894)
			},
			{
				StringTable.Get(3901),
				StringTable.Get(3906)
			},
			{
				StringTable.Get(3913),
				StringTable.Get(3918)
			},
			{
				StringTable.Get(3925),
				StringTable.Get(3930)
			},
			{
				StringTable.Get(3937),
				StringTable.Get(3942)
			},
			{
				StringTable.Get(3949),
				StringTable.Get(3954)
			},
			{
				StringTable.Get(3961),
				StringTable.Get(3966)
			},
			{
				StringTable.Get(3973),
				StringTable.Get(3978)
			},
			{
				StringTable.Get(3985),
				StringTable.Get(3990)
			},
			{
				StringTable.Get(3997),
				StringTable.Get(4002)
			},
			{
				StringTable.Get(4009),
				StringTable.Get(4014)
			},
			{
				StringTable.Get(4021),
				StringTable.Get(4026)
			},
			{
				StringTable.Get(4033),
				StringTable.Get(4038)
			},
			{
				StringTable.Get(4045),
				StringTable.Get(4050)
			},
			{
				StringTable.Get(4057),
				StringTable.Get(4062)
			},
			{
				StringTable.Get(4069),
				StringTable.Get(4074)
			},
			{
				StringTable.Get(4081),
				StringTable.Get(4086)
			},
			{
				StringTable.Get(4093),
				StringTable.Get(4098)
			},
			{
				StringTable.Get(4105),
				StringTable.Get(4110)
			},
			{
				StringTable.Get(4117),
				StringTable.Get(4122)
			},
			{
				StringTable.Get(4129),
				StringTable.Get(4134)
			},
			{
				StringTable.Get(4141),
				StringTable.Get(4146)
			},
			{
				StringTable.Get(4153),
				StringTable.Get(4158)
			},
			{
				StringTable.Get(4165),
				StringTable.Get(4170)
			},
			{
				StringTable.Get(4177),
				StringTable.Get(4182)
			},
			{
				StringTable.Get(4189),
				StringTable.Get(4194)
			},
			{
				StringTable.Get(4201),
				StringTable.Get(4206)
			},
			{
				StringTable.Get(4213),
				StringTable.Get(4218)
			},
			{
				StringTable.Get(4225),
				StringTable.Get(4230)
			},
			{
				StringTable.Get(4237),
				StringTable.Get(4242)
			},
			{
				StringTable.Get(4249),
				StringTable.Get(4254)
			},
			{
				StringTable.Get(4261),
				StringTable.Get(4266)
			},
			{
				StringTable.Get(4273),
				StringTable.Get(4278)
			},
			{
				StringTable.Get(4285),
				StringTable.Get(4290)
			},
			{
				StringTable.Get(4297),
				StringTable.Get(4302)
			},
			{
				StringTable.Get(4309),
				StringTable.Get(4314)
			},
			{
				StringTable.Get(4321),
				StringTable.Get(4326)
			},
			{
				StringTable.Get(4333),
				StringTable.Get(4338)
			},
			{
				StringTable.Get(4345),
				StringTable.Get(4350)
			},
			{
				StringTable.Get(4357),
				StringTable.Get(4362)
			},
			{
				StringTable.Get(4369),
				StringTable.Get(4374)
			},
			{
				StringTable.Get(4381),
				StringTable.Get(4386)
			},
			{
				StringTable.Get(4393),
				StringTable.Get(4398)
			},
			{
				StringTable.Get(4405),
				StringTable.Get(4410)
			},
			{
				StringTable.Get(4417),
				StringTable.Get(4422)
			},
			{
				StringTable.Get(4429),
				StringTable.Get(4434)
			},
			{
				StringTable.Get(4441),
				StringTable.Get(4446)
			},
			{
				StringTable.Get(4453),
				StringTable.Get(4458)
			},
			{
				StringTable.Get(4465),
				StringTable.Get(4470)
			},
			{
				StringTable.Get(4477),
				StringTable.Get(4482)
			},
			{
				StringTable.Get(4489),
				StringTable.Get(4494)
			},
			{
				StringTable.Get(4501),
				StringTable.Get(4506)
			},
			{
				StringTable.Get(4513),
				StringTable.Get(4518)
			},
			{
				StringTable.Get(4525),
				StringTable.Get(4530)
			},
			{
				StringTable.Get(4537),
				StringTable.Get(4542)
			},
			{
				StringTable.Get(4549),
				StringTable.Get(4554)
			},
			{
				StringTable.Get(4561),
				StringTable.Get(4566)
			},
			{
				StringTable.Get(4573),
				StringTable.Get(4578)
			},
			{
				StringTable.Get(4585),
				StringTable.Get(4590)
			},
			{
				StringTable.Get(4597),
				StringTable.Get(4602)
			},
			{
				StringTable.Get(4609),
				StringTable.Get(4614)
			},
			{
				StringTable.Get(4621),
				StringTable.Get(4626)
			},
			{
				StringTable.Get(4633),
				StringTable.Get(4638)
			},
			{
				StringTable.Get(4645),
				StringTable.Get(4650)
			},
			{
				StringTable.Get(4657),
				StringTable.Get(4662)
			},
			{
				StringTable.Get(4669),
				StringTable.Get(4674)
			},
			{
				StringTable.Get(4681),
				StringTable.Get(4686)
			},
			{
				StringTable.Get(4693),
				StringTable.Get(4698)
			}
		};

		/// <summary>
		/// Fills the two country lists; the Iso2ToIso3 field initializer has already run by the
		/// time this body executes.
		/// </summary>
		static GeoUtils()
		{
			ImperialCountries = new List<string>
			{
				StringTable.Get(1320),
				StringTable.Get(1327),
				StringTable.Get(1334),
				StringTable.Get(1341),
				StringTable.Get(1348),
				StringTable.Get(1355),
				StringTable.Get(1362),
				StringTable.Get(1369),
				StringTable.Get(1376),
				StringTable.Get(1383),
				StringTable.Get(1390),
				StringTable.Get(1397),
				StringTable.Get(1404),
				StringTable.Get(1411),
				StringTable.Get(1418),
				StringTable.Get(1425),
				StringTable.Get(1432),
				StringTable.Get(1439),
				StringTable.Get(1446),
				StringTable.Get(1453),
				StringTable.Get(1460),
				StringTable.Get(1467),
				StringTable.Get(1474),
				StringTable.Get(1481),
				StringTable.Get(1488),
				StringTable.Get(1495),
				StringTable.Get(1502),
				StringTable.Get(1509),
				StringTable.Get(1516),
				StringTable.Get(1523),
				StringTable.Get(1530),
				StringTable.Get(1537),
				StringTable.Get(1544),
				StringTable.Get(1551),
				StringTable.Get(1558),
				StringTable.Get(1565),
				StringTable.Get(1572),
				StringTable.Get(1579),
				StringTable.Get(1586),
				StringTable.Get(1593),
				StringTable.Get(1600),
				StringTable.Get(1607),
				StringTable.Get(1614),
				StringTable.Get(1621),
				StringTable.Get(1628),
				StringTable.Get(1635),
				StringTable.Get(1642),
				StringTable.Get(1649),
				StringTable.Get(1656),
				StringTable.Get(1663),
				StringTable.Get(1670),
				StringTable.Get(1677),
				StringTable.Get(1684),
				StringTable.Get(1691),
				StringTable.Get(1698)
			};
			// Built from the ImperialCountries offsets starting at the second. The code from
			// offset 1320 therefore counts as imperial but is absent here: GetSpeedLimitSignType
			// returns Canada for it only if it equals the code at offset 1313, otherwise Europe.
			UnitedKingdomSignCountries = new List<string>
			{
				StringTable.Get(1327),
				StringTable.Get(1334),
				StringTable.Get(1341),
				StringTable.Get(1348),
				StringTable.Get(1355),
				StringTable.Get(1362),
				StringTable.Get(1369),
				StringTable.Get(1376),
				StringTable.Get(1383),
				StringTable.Get(1390),
				StringTable.Get(1397),
				StringTable.Get(1404),
				StringTable.Get(1411),
				StringTable.Get(1418),
				StringTable.Get(1425),
				StringTable.Get(1432),
				StringTable.Get(1439),
				StringTable.Get(1446),
				StringTable.Get(1453),
				StringTable.Get(1460),
				StringTable.Get(1467),
				StringTable.Get(1474),
				StringTable.Get(1481),
				StringTable.Get(1488),
				StringTable.Get(1495),
				StringTable.Get(1502),
				StringTable.Get(1509),
				StringTable.Get(1516),
				StringTable.Get(1523),
				StringTable.Get(1530),
				StringTable.Get(1537),
				StringTable.Get(1544),
				StringTable.Get(1551),
				StringTable.Get(1558),
				StringTable.Get(1565),
				StringTable.Get(1572),
				StringTable.Get(1579),
				StringTable.Get(1586),
				StringTable.Get(1593),
				StringTable.Get(1600),
				StringTable.Get(1607),
				StringTable.Get(1614),
				StringTable.Get(1621),
				StringTable.Get(1628),
				StringTable.Get(1635),
				StringTable.Get(1642),
				StringTable.Get(1649),
				StringTable.Get(1656),
				StringTable.Get(1663),
				StringTable.Get(1670),
				StringTable.Get(1677),
				StringTable.Get(1684),
				StringTable.Get(1691),
				StringTable.Get(1698)
			};
		}

		/// <summary>
		/// Scales degrees by 100000 into fixed-point form through UnitConversionUtils.Truncate, not
		/// Math.Round as SerializeFcdEntities uses; 48.5 gives 4850000. Convert.ToInt32 throws if
		/// the scaled value leaves the int range.
		/// </summary>
		public static int ToCyradexCoordinate(double value)
		{
			return Convert.ToInt32(UnitConversionUtils.Truncate(value * 100000.0));
		}

		/// <summary>
		/// Inverse of ToCyradexCoordinate: 4850000 becomes 48.5. Precision dropped on the way in is
		/// not recovered.
		/// </summary>
		public static double FromCyradexCoordinate(int value)
		{
			return (double)value / 100000.0;
		}

		public static double Radians(double x)
		{
			return x * 3.1415926535897931 / 180.0;
		}

		public static double Degrees(double x)
		{
			return x * 180.0 / 3.1415926535897931;
		}

		/// <summary>
		/// Takes longitude before latitude, while Haversine takes latitude first, so the locals are
		/// reordered in the call. Each degree value is multiplied by pi/180 to get radians, and the
		/// result is in meters.
		/// </summary>
		public static double DistanceBetweenPlaces(double lon1, double lat1, double lon2, double lat2)
		{
			double num = lat1 * 0.017453292519943295;
			double num2 = lon1 * 0.017453292519943295;
			double num3 = lat2 * 0.017453292519943295;
			double num4 = lon2 * 0.017453292519943295;
			return GeoUtils.Haversine(num, num2, num3, num4);
		}

		/// <summary>
		/// Takes fixed-point coordinates. The factor 1.7453292519943294E-07 is pi/180 divided by
		/// 100000, so one multiply both removes the scaling and converts to radians; 4850000
		/// becomes about 0.8465 radians.
		/// </summary>
		public static double DistanceBetweenPlacesCyradexCoords(int lon1, int lat1, int lon2, int lat2)
		{
			double num = (double)lat1 * 1.7453292519943294E-07;
			double num2 = (double)lon1 * 1.7453292519943294E-07;
			double num3 = (double)lat2 * 1.7453292519943294E-07;
			double num4 = (double)lon2 * 1.7453292519943294E-07;
			return GeoUtils.Haversine(num, num2, num3, num4);
		}

		/// <summary>
		/// Great-circle distance on a sphere of radius 6376.5 km, returned in meters, with all
		/// inputs in radians. Two points on one meridian 0.01 degree apart give a central angle of
		/// 0.00017453 and about 1112.9 m; identical points give 0.
		/// </summary>
		private static double Haversine(double lat1, double lon1, double lat2, double lon2)
		{
			double num = lon2 - lon1;
			double num2 = lat2 - lat1;
			// num3 is the haversine of the central angle. It is the squared half-sine of the
			// latitude difference plus the squared half-sine of the longitude difference weighted
			// by both latitude cosines.
			double num3 = Math.Pow(Math.Sin(num2 / 2.0), 2.0) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Pow(Math.Sin(num / 2.0), 2.0);
			// d is the central angle in radians, recovered from num3 as 2·asin(sqrt(num3)).
			double d = 2.0 * Math.Asin(Math.Sqrt(num3));
			// Radius times angle gives kilometres; the factor 1000 turns them into meters.
			return 6376.5 * d * 1000.0;
		}

		/// <summary>
		/// Builds a box reaching about radius meters to each side of a fixed-point centre. The
		/// radius is divided by the local meters per degree of latitude and of longitude, each
		/// half-span is converted to fixed point, and it is subtracted from and added to the
		/// centre. At latitude 0 with radius 1000, the half-spans come to about 904 and 898.
		/// Nothing wraps or clamps the bounds, so they can pass ±90 or ±180 degrees.
		/// </summary>
		public static GeoSquare GetSquareByRadius(int latitude, int longitude, int radius)
		{
			double num = GeoUtils.FromCyradexCoordinate(latitude) * 3.1415926535897931 / 180.0;
			// Meters per degree of latitude, the same series as GetMetersPerDegreeLat, with num as
			// latitude in radians.
			double num2 = 111132.92 - 559.82 * Math.Cos(2.0 * num) + 1.175 * Math.Cos(4.0 * num);
			double num3 = (double)radius / num2;
			// Meters per degree of longitude, as in GetMetersPerDegreeLon. It shrinks toward zero
			// near the poles, where num5 and the longitude span grow very large.
			double num4 = 111412.84 * Math.Cos(num) - 93.5 * Math.Cos(3.0 * num);
			double num5 = (double)radius / num4;
			return new GeoSquare
			{
				LatitudeFrom = latitude - GeoUtils.ToCyradexCoordinate(num3),
				LatitudeTo = latitude + GeoUtils.ToCyradexCoordinate(num3),
				LongitudeFrom = longitude - GeoUtils.ToCyradexCoordinate(num5),
				LongitudeTo = longitude + GeoUtils.ToCyradexCoordinate(num5)
			};
		}

		/// <summary>
		/// Length in meters of one degree of latitude at a latitude given in degrees. It varies
		/// only slightly: 111132.92 - 559.82 + 1.175 = 110574.275 m at the equator and about 111694
		/// m at the poles.
		/// </summary>
		public static double GetMetersPerDegreeLat(double latitude)
		{
			double num = latitude * 3.1415926535897931 / 180.0;
			return 111132.92 - 559.82 * Math.Cos(2.0 * num) + 1.175 * Math.Cos(4.0 * num);
		}

		/// <summary>
		/// Length in meters of one degree of longitude. At the equator it is 111412.84 - 93.5 =
		/// 111319.34 m; at 60 degrees it is 55706.42 + 93.5, about 55800 m.
		/// </summary>
		public static double GetMetersPerDegreeLon(double latitude)
		{
			double num = latitude * 3.1415926535897931 / 180.0;
			return 111412.84 * Math.Cos(num) - 93.5 * Math.Cos(3.0 * num);
		}

		/// <summary>
		/// Splits the absolute value into whole degrees, minutes and seconds by repeated
		/// truncation; 48.8566 gives 48, 51 and 23, as 23.76 seconds are cut, not rounded. The sign
		/// only chooses the table string: offset 1304 for positive values, 1301 for zero or
		/// negative.
		/// </summary>
		public static string FormatLatitude(double Latitude)
		{
			double num = Math.Abs(Latitude);
			int degrees = (int)num;
			num -= (double)degrees;
			num *= 60.0;
			int minutes = (int)num;
			num -= (double)minutes;
			num *= 60.0;
			int seconds = (int)num;
			return string.Format(StringTable.Get(1270), (Latitude > 0.0) ? StringTable.Get(1304) : StringTable.Get(1301), degrees, minutes, seconds);
		}

		/// <summary>
		/// Same truncating split as FormatLatitude, sharing the format string at 1270. Positive
		/// values take offset 1310, zero or negative values take 1307.
		/// </summary>
		public static string FormatLongitude(double Longitude)
		{
			double num = Math.Abs(Longitude);
			int degrees = (int)num;
			num -= (double)degrees;
			num *= 60.0;
			int minutes = (int)num;
			num -= (double)minutes;
			num *= 60.0;
			int seconds = (int)num;
			return string.Format(StringTable.Get(1270), (Longitude > 0.0) ? StringTable.Get(1310) : StringTable.Get(1307), degrees, minutes, seconds);
		}

		/// <summary>
		/// Returns the smaller angle between two bearings, from 0 to 180. The absolute difference
		/// is reduced modulo 360 and values over 180 are folded: 350 and 10 give 340, then 20; 720
		/// and 0 give 0. A missing value also yields 0, the same as equal angles.
		/// </summary>
		public static int AngleDiff(int? angle1, int? angle2)
		{
			if (!angle1.HasValue || !angle2.HasValue)
			{
				return 0;
			}
			// Taking Math.Abs first keeps the remainder non-negative, since C# % takes the sign of
			// its left operand; a difference of -30 gives 30.
			int num = Math.Abs(angle1.Value - angle2.Value) % 360;
			if (num > 180)
			{
				num = 360 - num;
			}
			return num;
		}

		public static UnitSystem GetUnitSystem(string CountryISOCode)
		{
			// ToLower uses the current culture, and a null code throws here. Codes not in the
			// list, including empty ones, fall back to Metric.
			if (GeoUtils.ImperialCountries.Contains(CountryISOCode.ToLower()))
			{
				return UnitSystem.Imperial;
			}
			return UnitSystem.Metric;
		}

		public static SpeedLimitSignType GetSpeedLimitSignType(string CountryISOCode)
		{
			// The Canada check runs first, so that code wins even if it also sits in
			// UnitedKingdomSignCountries. Any code in neither place gives Europe.
			if (string.Compare(CountryISOCode.ToLower(), StringTable.Get(1313)) == 0)
			{
				return SpeedLimitSignType.Canada;
			}
			if (GeoUtils.UnitedKingdomSignCountries.Contains(CountryISOCode.ToLower()))
			{
				return SpeedLimitSignType.UnitedKingdom;
			}
			return SpeedLimitSignType.Europe;
		}

		/// <summary>
		/// Unlike the other country lookups, this one does not lowercase its input, so the key must
		/// match the stored casing exactly. An unknown code returns an empty string rather than
		/// throwing; a null code makes ContainsKey throw ArgumentNullException.
		/// </summary>
		public static string ConvertCountryIso2ToIso3(string iso2code)
		{
			if (GeoUtils.Iso2ToIso3.ContainsKey(iso2code))
			{
				return GeoUtils.Iso2ToIso3[iso2code];
			}
			return string.Empty;
		}
	}
}

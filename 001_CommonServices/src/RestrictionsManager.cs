using System.Collections.Generic;

namespace CommonServices
{
	/// <summary>
	/// Collects the distinct time domains of the road restrictions read from the map data.
	/// </summary>
	public static class RestrictionsManager
	{
		private static readonly HashSet<string> TimeDomains = new HashSet<string>();

		public static void AddRestrictions(string timeDomain)
		{
			lock (TimeDomains)
			{
				TimeDomains.Add(timeDomain);
			}
		}
	}
}

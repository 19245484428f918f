/*
 * Holds lookup data shared by the monitoring profile commands: two interval tables, the metric ids
 * that make the set command demand an account and password, and a case-insensitive name-to-id
 * lookup.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.Tools;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.Profile
{
	internal class MonitoringProfileCommon
	{
		/// <summary> Update Interval designation list </summary>
		public static List<string> intervalDictionary = new List<string> { "00:01", "00:05", "00:30", "01:00", "04:00", "1", "7", "30" };
		/// <summary>
		/// Eight entries, as many as intervalDictionary holds, with keys rising from 60 to 2592000.
		/// </summary>
		public static Dictionary<int, string> showInterval = new Dictionary<int, string> { { 60, Resource.CollectInterval1 }, { 300, Resource.CollectInterval2 }, { 1800, Resource.CollectInterval3 }, { 3600, Resource.CollectInterval4 }, { 14400, Resource.CollectInterval5 }, { 86400, Resource.CollectInterval6 }, { 604800, Resource.CollectInterval7 }, { 2592000, Resource.CollectInterval8 } };

		/// <summary>
		/// MonitoringProfileSet requires -account and -p when any setting of the chosen profile has
		/// a MetricId in this list.
		/// </summary>
		public static List<int> directAccessList = new List<int> {
			1, 2, 3, 4,
			21, 22, 23, 24, 25, 26, 27, 28,
			41, 42, 43,
			61, 62
		};

		/// <summary>
		/// Scans the entries and compares lower-cased keys, returning the first match under its
		/// stored spelling. For example, "cpu" against key "CPU" gives "CPU" and that key's id.
		/// With no match it returns false, an empty name and id -1.
		/// </summary>
		public static bool GetPerfInfoNameAndId(Dictionary<string, int> list, string name, out string returnName, out int returnId)
		{
			returnName = string.Empty;
			returnId = -1;
			foreach (KeyValuePair<string, int> perfInfo in list)
			{
				if (perfInfo.Key.ToLower() == name.ToLower())
				{
					returnName = perfInfo.Key;
					returnId = perfInfo.Value;
					return true;
				}
			}
			return false;
		}
	}
}

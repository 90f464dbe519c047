/*
 * Orders a child-to-parent name map: GetSortedList lists roots, values that are not keys, then
 * keys whose parent is already listed, rescanning after each addition; GetSortedInfo reverses
 * this.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class GenericExtensions
{
	public static List<string>	GetSortedList(Dictionary<string, string> info, List<string> list = null)
	{
		if (list == null)
		{
			list = new List<string>();
		}

		foreach (KeyValuePair<string, string> pair in info)
		{
			if (!info.ContainsKey(pair.Value) && !list.Contains(pair.Value))
			{
				list.Add(pair.Value);
				list = GetSortedList(info, list);
			}
			else if (list.FindAll(p => pair.Value == p).Count > 0 && !list.Contains(pair.Key))
			{
				list.Add(pair.Key);
				list = GetSortedList(info, list);
			}
		}

		return list;
	}

	public static IEnumerable<KeyValuePair<string, string>>	GetSortedInfo(Dictionary<string, string> info)
	{
		List<string> list = GetSortedList(info);

		// E.g. {b:a, c:b} lists a, b, c and yields (c,b) then (b,a); a cycle without a root yields
		// nothing.
		list.Reverse();

		foreach (string el in list)
		{
			string parent = string.Empty;

			if (info.TryGetValue(el, out parent))
			{
				yield return (new KeyValuePair<string, string>(el, parent));
			}
		}

		yield break;
	}
}

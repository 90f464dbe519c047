/*
 * Loads achievement ids, platform ids and descriptions from a StringTable text resource on first
 * use. It records earned achievements as GameState flags named with the achievement_ prefix.
 */
using System.Collections.Generic;

using UnityEngine;


public static class Achievements
{	
	public const string PREFIX = "achievement_";
	
	private const string DESCRIPTION_PATH = "misc/achievements_id";
		
	private const string GCID_PREFIX = "gcid_";
	private const string DESC_PREFIX = "description_";
	
	private static Dictionary<string,string> s_descriptions;
	private static List<string> s_ids;
	private static Dictionary<string,string> s_GCIDs = null;

	private static bool s_loaded;

	private static void Load() {
		if(s_loaded == false) {
			var table = new StringTable();
			
			var file = Resources.Load(DESCRIPTION_PATH) as TextAsset;
			if(file == null) {
				Debug.LogError("Achievemnts.Load : " + DESCRIPTION_PATH + " file not found");
			}
			table.Load(file.bytes);
			
			s_GCIDs = new Dictionary<string, string>();
			s_descriptions = new Dictionary<string, string>();
			s_ids = new List<string>();
			
			// A gcid_X key registers id X with its value. A description_X key stores the
			// description for X and logs a mismatch unless an earlier key in enumeration order
			// already registered X. A repeated X makes Dictionary.Add throw.
			foreach(var key in table.keys) {
				if(key.StartsWith(GCID_PREFIX)) {
					string sub = key.Substring(GCID_PREFIX.Length, key.Length - GCID_PREFIX.Length);
					s_GCIDs.Add(sub, table[key]);
					s_ids.Add(sub);
				} else if(key.StartsWith(DESC_PREFIX)) {
					string sub = key.Substring(DESC_PREFIX.Length, key.Length - DESC_PREFIX.Length);
					s_descriptions.Add(sub, table[key]);
					if(!s_ids.Contains(sub)) {
						Debug.LogError("Achievemnts.Load : " + DESCRIPTION_PATH + " ids mismatch");
					}
				}
			}

		

			s_loaded = true;
		}
	}
	
	public static List<string> ids {
		get {
			Load();
			return s_ids;
		}
	}

	public static string GCID(string achievement)
	{
		Load();
		// Unknown ids throw KeyNotFoundException from the dictionary indexer.
		return s_GCIDs[achievement];
	}
	
	public static string Description(string achievement)
	{
		Load();
		return s_descriptions[achievement];
	}
	
	public static bool IsEarned(string achievement)
	{
		return GameState.Has(PREFIX + achievement);
	}
	
	public static void SetEarned(string achievement)
	{
		if(IsEarned(achievement)) {
			return;
		}

		// The one-argument GameState.Set stores true under achievement_ plus the id.
		GameState.Set(PREFIX + achievement);
	}
}

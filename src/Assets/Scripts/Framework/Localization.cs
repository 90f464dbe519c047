/*
 * Keeps localized strings as named StringTable objects in one static dictionary. The tables come
 * either from TextAssets under a Resources folder or from the child elements of an XML document.
 * GetString looks a key up in a table, using the "common" table by default, and returns a readable
 * marker string instead of failing when the table or key is missing. Setting currentLanguage also
 * switches the text parser that TextMeshExtensions uses. Both Init overloads add to whatever
 * tables are already loaded, and Clear empties them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public static class Localization
{
    public enum Language
    {
        EN = 0,
        FR = 10,
        IT = 20,
        DE = 30,
        ES = 40,
        RU = 50,
        JA = 60,
        KO = 70,
        ZH = 80,
        PT = 100,
        BR = 110,
        NL = 120,
        CZ = 130
    }

    /// <summary>
    /// Maps a table name to its parsed table. The name is the asset name, or the XML element name
    /// without its "table_" prefix.
    /// </summary>
    private static Dictionary<string, StringTable> s_tables = new Dictionary<string, StringTable>();
    private static string s_localizationRootDir = string.Empty;
    private static XmlDocument s_extLocKit = null;
    #region Public Funcitons

    public static void Init(string localizationDirectory)
    {
        s_localizationRootDir = localizationDirectory;
        try
        {
            Object[] txtasts = Resources.LoadAll(localizationDirectory, typeof(TextAsset));
            if (txtasts == null || txtasts.Length < 1)
            {
                DebugUtils.Log("Cannot init localization tables at path " + localizationDirectory);
                return;
            }
            foreach (TextAsset asset in txtasts)
            {
                // The asset named "guide" is compared case-insensitively and is not loaded as a
                // table.
                if (asset.name.ToLower() == "guide")
                    continue;
                // Each asset is parsed on its own, so a file that fails to parse, or a duplicate
                // name that Add rejects, is logged while the other assets still load.
                try
                {
                    StringTable st = new StringTable();
                    st.Load(asset);
                    s_tables.Add(asset.name, st);
                }
                catch (System.Exception e)
                {
                    DebugUtils.LogError("error parsing localization file " + asset.name);
                    DebugUtils.LogError(e.ToString());
                }
            }
        }
        catch (System.Exception e)
        {
            DebugUtils.LogError(e.ToString());
        }
    }

    public static void Clear()
    {
        s_tables.Clear();
    }

    // inseadt of columns and rows table we using ext resource file
    public static void Init(XmlDocument doc)
    {
        s_extLocKit = doc;
        XmlNode localizationNode = s_extLocKit.SelectSingleNode("Localization");
        XmlNodeList languageColumns = localizationNode.SelectNodes("*");
        foreach (XmlNode col in languageColumns)
        {
            string key = col.Name;
            // Elements whose names contain ".srt", and the "strategy_guide" element, are not
            // loaded as tables.
            if (key.Contains(".srt") || key == "strategy_guide")
                continue;
            // Strips a leading "table_", so an element named "table_common" becomes the "common"
            // table.
            if (key.IndexOf("table_") == 0)
                key = key.Substring(6);
            StringTable st = new StringTable();
            st.Load(col);
            s_tables.Add(key, st);
        }
    }
    public static XmlDocument extLocKit { get { return s_extLocKit; } }

    public static string GetString(string key)
    {
        return GetString(key, "common");
    }

    public static string GetString(string key, string table)
    {
        if (!s_tables.ContainsKey(table))
        {
            string no_table = "Localization do not containt " + table + " table.";
            DebugUtils.Log(no_table);
            return no_table;
        }

        string instr = string.Empty;
        try
        {
            if (instr == string.Empty)
                instr = s_tables[table].GetString(key);

            // An empty result counts as a missing key, the same as an exception thrown by the
            // table lookup.
            if (instr == string.Empty)
                throw new System.Exception("Key not found.");
            return instr;
        }
        catch (System.Exception)
        {
            // For key "play" in table "common" the caller gets "$No str play in #common.", so
            // callers get a string back in place of an exception.
            string noStr = "$No str " + key + " in #" + table + ".";
            DebugUtils.Log(noStr);
            return noStr;
        }
    }

    public static Dictionary<string, string>.KeyCollection TableKeys(string table)
    {
        if (!s_tables.ContainsKey(table))
        {
            DebugUtils.Log("Localization do not containt " + table + " table.");
            // Callers must handle null here, unlike GetString, which returns a message.
            return null;
        }
        return s_tables[table].keys;
    }

    #endregion

    #region Public Getter/Setter

    public static string rootDirectory { get { return s_localizationRootDir; } }

    private static Language s_curLanguage = Language.EN;
    public static Language currentLanguage
    {
        get { return s_curLanguage; }
        set
        {
            s_curLanguage = value;
            // Only ZH and JA select the Asian parser; every other language, KO included, uses the
            // Latin one.
            switch (s_curLanguage)
            {
                case Language.ZH:
                case Language.JA:
                    TextMeshExtensions.LANG_PARSER = TextMeshExtensions.DoParseAsian;
                    break;
                default:
                    TextMeshExtensions.LANG_PARSER = TextMeshExtensions.DoParseLatin;
                    break;
            }
        }
    }
    #endregion
}

/*
 * Holds key-to-string pairs that come from "key = value" text, from XML attributes, or from direct
 * sets, and writes them back in the same two forms. Text loading goes line by line through
 * ReadLine. Both loaders turn a literal backslash-n into a newline, and both savers turn newlines
 * back into that two-character sequence.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using UnityEngine;

/// Class represents base language strings table. It parses Assets/Texts/template format:
/// key = value 
/// #comment
/// Usually language strings table implemented as set of pairs of key and string.
public class StringTable
{
    private Dictionary<string, string> m_data = new Dictionary<string, string>();

    private static readonly char[] s_trimSep = {' '};

    private static readonly char[] s_splitSep = {'='};

    public bool HasString(string key)
    {
        return m_data.ContainsKey(key);
    }

    /// if string table does not contain key it returns empty string
    public string GetString(string key)
    {
        if (!m_data.ContainsKey(key))
            return string.Empty;

        return m_data[key];
    }

    /// <summary>
    /// Adds or overwrites, so unlike the loaders it never fails on an existing key.
    /// </summary>
    public void SetString(string key, string value)
    {
        if (!m_data.ContainsKey(key))
            m_data.Add(key, value);

        m_data[key] = value;
    }

    /// if string table does not contain key it returns empty string
    public string this[string key]
    {
        get { return GetString(key); }

        set { SetString(key, value); }
    }

    public Dictionary<string, string>.KeyCollection keys
    {
        get { return m_data.Keys; }
    }

    public Dictionary<string, string>.ValueCollection values
    {
        get { return m_data.Values; }
    }

    public void Load(StreamReader reader)
    {
        var i = string.Empty;
        while ((i = reader.ReadLine()) != null)
        {
            ReadLine(i);
        }
    }

    public void Load(string path)
    {
        using (var reader = new StreamReader(path))
        {
            Load(reader);
        }
    }

    /// NOTE: uses attribues key and value in node XmlNode.Attributes
    public void Load(XmlNode textNode)
    {
        var attributes = textNode.Attributes;
        // Strips a leading key_ prefix, matching Save(XmlWriter). A key already in the table,
        // including one from an earlier load, makes Dictionary.Add throw here, and nothing catches
        // it.
        foreach (XmlAttribute attr in attributes)
        {
            var key = attr.Name;
            if (key.IndexOf("key_") == 0)
            {
                key = key.Substring(4);
            }

            m_data.Add(key, attr.Value.Trim().Replace(@"\n", "\n"));
        }
    }

    public void Load(byte[] data)
    {
        using (var sr = new StreamReader(new MemoryStream(data)))
        {
            Load(sr);
        }
    }

    public void Load(TextAsset textAsset)
    {
        Load(textAsset.bytes);
    }

    public void Save(string fileName)
    {
        Save(fileName, false, null);
    }

    /// <summary>
    /// A relative name is placed under Assets/Resources/. An existing file is overwritten, not
    /// appended to.
    /// </summary>
    public void Save(string fileName, bool absolutePath, Encoding encoding = null)
    {
        if (!absolutePath)
            fileName = "Assets/Resources/" + fileName;
        if (encoding == null)
            encoding = Encoding.UTF8;


        var writer = new StreamWriter(fileName, false, encoding);
        foreach (var it in m_data)
        {
            // Writes the "key = value" form that ReadLine parses back; the spaces around '=' are
            // trimmed on reading.
            writer.WriteLine(it.Key + " = " + it.Value.Replace("\n", @"\n"));
        }
        writer.Flush();
        writer.Close();
    }

    /// NOTE: uses attribues key and value in node XmlNode.Attributes
    public void Save(XmlWriter writer)
    {
        foreach (var it in m_data)
        {
            writer.WriteAttributeString("key_" + it.Key, it.Value.Replace("\n", @"\n"));
        }
    }


    private void ReadLine(string line)
    {
        // Blank lines and lines starting with # are skipped. A line of only spaces is not blank
        // here, and it is dropped later only because it has no '='.
        if (line == string.Empty || line[0] == '#')
        {
            return;
        }

        // Splits at the first '=' only, so values may contain '='. For example, "a = b=c" gives
        // key "a" and value "b=c".
        var param = line.Split(s_splitSep, 2);
        if (param.Length <= 1)
            return;

        // A duplicate key makes Add throw; the error is logged and the first value stays.
        try
        {
            m_data.Add(param[0].Trim(), param[1].Trim(s_trimSep).Replace(@"\n", "\n"));
        }
        catch (System.Exception e)
        {
            Debug.LogError(@"Error reading line: key - " + param[0]);
            Debug.LogError(e);
        }
    }
}

/*
 * Reads attributes leniently: missing ones give an empty string, and ints that are missing or
 * unparsable give defaultValue.
 */
using System.Xml;

public static class XMLTools
{
    public static string GetAttributeString(XmlNode node, string name)
    {
        XmlAttribute attribute = node.Attributes != null ? node.Attributes[name] : null;
        return attribute != null ? attribute.Value : string.Empty;
    }

    public static int GetAttributeInt(XmlNode node, string name, int defaultValue)
    {
        int result;
        return int.TryParse(GetAttributeString(node, name), out result) ? result : defaultValue;
    }
}

// Stand-in for the Windows registry, which is not here (.NET throws on it off Windows). Unity's Mono runtime keeps
// the registry in files off Windows, and so does this: a key's values go to
// ~/.mono/registry/CurrentUser/<key path>/values.xml, one <value name="..." type="...">...</value> a value.
// The game builds against this one (src/Game.csproj drops the framework's Microsoft.Win32.Registry reference).
using System;
using System.IO;
using System.Xml;

namespace Microsoft.Win32
{
    public enum RegistryValueKind { String = 1 }

    public static class Registry
    {
        public static void SetValue(string keyName, string valueName, object value)
        {
            SetValue(keyName, valueName, value, RegistryValueKind.String);
        }

        public static void SetValue(string keyName, string valueName, object value, RegistryValueKind valueKind)
        {
            // the game writes keys of HKEY_CURRENT_USER only
            int slash = keyName.IndexOf('\\');
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".mono", "registry", "CurrentUser",
                slash < 0 ? "" : keyName.Substring(slash + 1).Replace('\\', '/'));
            string file = Path.Combine(dir, "values.xml");
            Directory.CreateDirectory(dir);
            var doc = new XmlDocument();
            if (File.Exists(file))
                doc.Load(file);
            else
                doc.AppendChild(doc.CreateElement("values"));
            var node = doc.DocumentElement.SelectSingleNode("value[@name='" + valueName + "']") as XmlElement;
            if (node == null)
            {
                node = doc.CreateElement("value");
                node.SetAttribute("name", valueName);
                doc.DocumentElement.AppendChild(node);
            }
            node.SetAttribute("type", "string"); // the game sets strings only
            node.InnerText = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            doc.Save(file);
        }
    }
}

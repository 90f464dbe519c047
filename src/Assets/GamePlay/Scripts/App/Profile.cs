/*
 * Holds one player's saved game: a name, flags, options, a tool inventory keyed by tool name, the
 * inherited state map, a journal and hint data, and writes it to or reads it from an XML file
 * named after the profile in the save folder. Save writes the XML, lets the hint data add to the
 * same file, then computes a checksum of that file and appends it as a final checksum element.
 * Load reverses this: it strips the checksum element, re-serialises the rest to a temporary file
 * with the same writer settings, and reads the fields only when both checksums agree and the
 * version matches Profiles.Version. Apply pushes the loaded options into the audio system and the
 * app.
 */
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Структура хранения профиля пользователя
/// </summary>
public class Profile : State {

    /// <summary>
    /// Also serves as the file name: Save writes to this value plus ".xml" in the save folder, and
    /// Profiles.Remove deletes the file by the same pattern.
    /// </summary>
    private string m_name;
    /// <summary>
    /// Written as the Current attribute; Profiles.Load uses it to pick the active profile after
    /// loading.
    /// </summary>
    private bool m_IsCurrent;
    /// <summary>
    /// Reset with the other game data in ResetStates, and saved and loaded through the same profile
    /// file.
    /// </summary>
    private GlobalHintData m_globalHintData = new GlobalHintData();

	private string m_lastLevel = string.Empty;

    public GlobalHintData GlobalHintData
    {
        get { return m_globalHintData; }
    }
    

    public Profile() {
    }

    public Profile(string name) {
        m_name = name;
    }

    private ProfileOptions m_options = new ProfileOptions();
    /// <summary>
    /// Keyed by Tool.name; AddTool ignores a second tool whose name is already present, so each
    /// name appears at most once.
    /// </summary>
    private Dictionary<string, Tool> m_inventory = new Dictionary<string, Tool>();

    public Journal journal = new Journal();


    public string name {
        get { return m_name; }
        set { m_name = value; }
    }

	public string lastLevel {
		get { return m_lastLevel; }
		set { m_lastLevel = value; }
	}

    public bool isCurrent {
        get { return m_IsCurrent; }
        set { m_IsCurrent = value; }
    }

    public ProfileOptions options {
        get { return m_options; }
        set { m_options = value; }
    }


    /// <summary>
    /// Clears game progress (inherited states, inventory, journal, hint game info) but keeps the
    /// name, options, last level and current flag.
    /// </summary>
    public override void ResetStates() {
        base.ResetStates();
        m_inventory.Clear();
        journal.Clear();
        m_globalHintData.ResetGameInfo();
    }

    /// <summary>
    /// Returns a new array copy of the inventory keys, so callers can add or remove tools while
    /// walking it.
    /// </summary>
    public string[] GetTools() {
        Dictionary<string, Tool>.KeyCollection keyColl = m_inventory.Keys;
        string[] tools = new string[keyColl.Count];
        keyColl.CopyTo(tools, 0);
        return tools;
    }

    public Tool GetTool(string name) {
        if (m_inventory.ContainsKey(name)) {
            return m_inventory[name];
        }
        return null;
    }

    public void AddTool(Tool tool) {
        if (GetTool(tool.name) == null) {
            m_inventory.Add(tool.name, tool);
        }
    }

    public void RemoveTool(string toolName) {
        if (m_inventory.ContainsKey(toolName)) {
            m_inventory.Remove(toolName);
        }
    }

    /// <summary>
    /// Returns false and changes nothing when no tool of that name is in the inventory.
    /// </summary>
    public bool SetToolState(string toolName, int state) {
        Tool tool = GetTool(toolName);
        if (tool != null) {
            tool.state = state;
            return true;
        }
        return false;
    }

    public override void Save()
    {
        // These settings must match the ones Load uses for its temporary file: the checksum is
        // taken over the bytes of this first write, and Load can only reproduce them with the same
        // indent, encoding and line endings.
        XmlWriterSettings settings = new XmlWriterSettings();
        settings.Indent = true;
        settings.Encoding = Encoding.UTF8;
        settings.NewLineChars = "\r\n";
        string path = Path.Combine(Profiles.GetSavePath(), name + ".xml");
        XmlWriter writer = XmlWriter.Create(path, settings);

        writer.WriteStartElement("Profile");
        writer.WriteAttributeString("Version", Profiles.Version.ToString());
        writer.WriteAttributeString("Name", m_name);
        writer.WriteAttributeString("LastLevel", m_lastLevel);
        writer.WriteAttributeString("Current", m_IsCurrent.ToString());

        //options
        writer.WriteStartElement("Options");
        writer.WriteAttributeString("SoundVolume", options.soundVolume.ToString());
        writer.WriteAttributeString("MusicVolume", options.musicVolume.ToString());
        writer.WriteAttributeString("VoiceVolume", options.voiceVolume.ToString());
        writer.WriteAttributeString("InterNoiseVolume", options.interNoiseVolume.ToString());
        writer.WriteAttributeString("Fullscreen", options.fullScreen.ToString());
        writer.WriteAttributeString("CustomCursor", options.customCursor.ToString());
        writer.WriteAttributeString("GameType", options.gameType.ToString());
        writer.WriteEndElement();

        //inventory
        if (m_inventory.Count > 0) {
            writer.WriteStartElement("ToolMap");
              // Pieces is written only when at least one piece was found; Load leaves piecesFound
              // untouched when the attribute is absent.
              foreach (KeyValuePair<string, Tool> pair in m_inventory) {
                  Tool tool = pair.Value;
                  writer.WriteStartElement("Tool");
                  writer.WriteAttributeString("Name", pair.Key);
                  writer.WriteAttributeString("State", tool.state.ToString());

                  if (tool.piecesFound > 0) {
                      writer.WriteAttributeString("Pieces", tool.piecesFound.ToString());
                  }

                  writer.WriteEndElement();
              }
            writer.WriteEndElement();
        }



        //states
        if (m_states.Count > 0) {
            writer.WriteStartElement("States");
            foreach (KeyValuePair<string, object> pair in m_states) {
                writer.WriteStartElement("State");
                writer.WriteAttributeString("Name", pair.Key);
                // Values are stored as their ToString text and turned back into objects by
                // GetValue on load.
                writer.WriteAttributeString("Value", pair.Value.ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        journal.Save(writer);

        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
        // The writer must be closed before the file is reopened for the hint data and the
        // checksum.
        writer.Close();

        //Save Game Info
        m_globalHintData.SaveInfo(path);

        // The checksum covers the file exactly as it stands now, without the checksum element,
        // which is why Load removes that element before recomputing.
        uint checksum = CalcChecksumForFile(path);

        //Add checksum file entry
        XmlDocument doc = new XmlDocument();
        doc.Load(path);
        XmlNode node = doc.CreateNode(XmlNodeType.Element, "checksum", null);
        node.InnerText = checksum.ToString();
        doc.DocumentElement.AppendChild(node);
        // The file is rewritten in full with the checksum element appended as the last child of
        // Profile.
        writer = XmlWriter.Create(path, settings);
        doc.Save(writer);
        writer.Flush();
        writer.Close();
    }




    /// <summary>
    /// Takes a file name relative to the save folder; Path.Combine returns the second argument
    /// unchanged when it is already rooted, so the full paths from Directory.GetFiles also work.
    /// Returns false on a missing root or checksum element, a checksum mismatch, a version mismatch
    /// or any exception outside the per-node loops.
    /// </summary>
    public override bool Load(string fileName)
    {
        try {
            XmlDocument doc = new XmlDocument();
            // Keeps the XmlDocument from resolving external resources while parsing.
            doc.XmlResolver = null;
            string path = Path.Combine(Profiles.GetSavePath(), fileName);
            doc.Load(path);

            XmlNode root = doc.SelectSingleNode("Profile");
            if (root == null) {
                Debug.Log("file reading error");
                return false;
            }

            XmlNode checksum = root.SelectSingleNode("checksum");
            if (checksum == null) {
                Debug.Log("no checksum node");
                return false;
            }
            //Get CRC32 checksum from file
            uint savedChecksum = uint.Parse(checksum.InnerText);
            //remove checksum node and save it to temp file
            root.RemoveChild(checksum);
            XmlWriterSettings settings = new XmlWriterSettings {
                Indent = true,
                Encoding = Encoding.UTF8,
                NewLineChars = "\r\n"
            };
            // The stripped document goes to a side file named after the profile plus ".tmp", which
            // is deleted right after its checksum is read.
            XmlWriter writer = XmlWriter.Create(path + ".tmp", settings);
            doc.Save(writer);
            writer.Close();

            //Calc CRC32 checksum
            uint calculatedChecksum = CalcChecksumForFile(path + ".tmp");
            File.Delete(path + ".tmp");
            // Example: if any attribute was edited by hand after saving, the re-serialised bytes
            // differ, the two values disagree and nothing is read into this profile.
            if (savedChecksum != calculatedChecksum) {
                Debug.Log("checksum mismatch");
                Debug.Log("current " + calculatedChecksum);
                Debug.Log("stored " + savedChecksum);	
                return false;
            }

            // File checksum check is OK

            //full profile reading
            root = doc.SelectSingleNode("Profile");
            if (root == null) {
                Debug.Log("file reading error");
                return false;
            }

            string version = GetSafeNodeAttribute(root, "Version");
            // The version is compared as text, so a file saved with Version 1 loads only while
            // Profiles.Version is still 1.
            if (version != Profiles.Version.ToString()) {
                doc = null;
                return false;
            }

            m_name = GetSafeNodeAttribute(root, "Name");
			m_lastLevel = GetSafeNodeAttribute(root, "LastLevel");
			// bool.Parse accepts the True or False text that bool.ToString produced in Save.
			m_IsCurrent = bool.Parse(GetSafeNodeAttribute(root, "Current"));


            XmlNode opts = root.SelectSingleNode("Options");
            options.soundVolume = float.Parse(GetSafeNodeAttribute(opts, "SoundVolume"));
            options.musicVolume = float.Parse(GetSafeNodeAttribute(opts, "MusicVolume"));
            options.voiceVolume = float.Parse(GetSafeNodeAttribute(opts, "VoiceVolume"));
            options.interNoiseVolume = float.Parse(GetSafeNodeAttribute(opts, "InterNoiseVolume"));
            options.fullScreen = bool.Parse(GetSafeNodeAttribute(opts, "Fullscreen"));
            options.customCursor = bool.Parse(GetSafeNodeAttribute(opts, "CustomCursor"));
            options.gameType = XMLTools.GetAttributeInt(opts, "GameType", -1);
            

            //Tool map reading
            XmlNodeList toolNodeList = root.SelectNodes("ToolMap/Tool");
            // Each tool node is handled in its own try, so a bad node is logged and skipped while
            // the rest still load; the tool is a clone of the registered tool of that name, with
            // state and found pieces taken from the file, and an empty name or state skips the
            // node.
            for (int i = 0; i < toolNodeList.Count; i++) {
                try {
                    string name = GetSafeNodeAttribute(toolNodeList[i], "Name");
                    string state = GetSafeNodeAttribute(toolNodeList[i], "State");
                    if (name != string.Empty && state != string.Empty) {
                        Tool tool = Tools.Registered()[name].Clone();
                        tool.state = int.Parse(state);
                        // piecesFound is set after AddTool on the same object, so the stored entry
                        // gets it whenever AddTool accepted the tool.
                        AddTool(tool);

                        string piecesState = GetSafeNodeAttribute(toolNodeList[i], "Pieces");
                        if (piecesState.Length > 0) {
                            tool.piecesFound = int.Parse(piecesState);
                        }
                    }
                } catch (System.Exception e) {
                    DebugUtils.Log(e.ToString());
                }
            }

            //States Reading
            XmlNodeList stateNodeList = root.SelectNodes("States/State");
            // Same per-node handling as the tools: an empty name or value skips the node, and an
            // exception is logged and skips only that node.
            for (int i = 0; i < stateNodeList.Count; i++) {
                try {
                    string name = GetSafeNodeAttribute(stateNodeList[i], "Name");
                    string state = GetSafeNodeAttribute(stateNodeList[i], "Value");
                    if (name != string.Empty && state != string.Empty) {
                        m_states.Add(name, GetValue(state));
                    }
                } catch (System.Exception e) {
                    DebugUtils.Log(e.ToString());
                }
            }
            // Journal and hint data read their own parts from the same root after the checksum has
            // already been verified.
            journal.Load(root);

            m_globalHintData.LoadInfo(root);
		} catch (System.Exception e) {
			DebugUtils.Log(e.ToString());
            return false;
		}
		return true;
    }

    //Применить опции профиля
    public void Apply() {
        AudioSystem.SoundVolume = options.soundVolume;
        AudioSystem.MusicVolume = options.musicVolume;
        AudioSystem.InternoiseVolume = options.interNoiseVolume;
        AudioSystem.VoiceVolume = options.voiceVolume;
        App.SetFullscreen(options.fullScreen);
        // The custom cursor option is stored as its inverse in useSystemCursor.
        App.useSystemCursor = !(options.customCursor);
    }
}

/*
 * Keeps application-wide settings, separate from profiles, in an XML file in the save folder.
 * AppConfig writes the file after every change and guards it with a checksum. AppState is a static
 * facade over one shared AppConfig. AppState.Load writes the current settings whenever the file is
 * missing or fails verification.
 */
using System.IO;

public class AppConfig : State
{
	public const string fileName = "app.ini";

	public AppConfig()
	{
	}

	/// <summary>
	/// Each mutation is saved at once, so every Set through AppState costs a full file write.
	/// </summary>
	public override void SetState(string stateName, object stateValue)
	{
		base.SetState(stateName, stateValue);
		Save();
	}
	
	public override void RemoveState(string stateName)
	{
		base.RemoveState(stateName);
		Save();
	}

	public override void ResetStates()
	{
		base.ResetStates();
		Save();
	}

	/// <summary>
	/// Saving takes two passes. First the states are written and the file closed, and the checksum
	/// of those bytes is taken. Then the file is reloaded, a checksum element is appended inside
	/// Config, and the whole document is written again.
	/// </summary>
	public override void Save()
	{
		var settings = new System.Xml.XmlWriterSettings();
		settings.Indent = true;
		settings.Encoding = System.Text.Encoding.UTF8;
		settings.NewLineChars = "\r\n";
		var path = Path.Combine(Profiles.GetSavePath(), fileName);
		var writer = System.Xml.XmlWriter.Create(path, settings);
		
		writer.WriteStartElement("Config");

		writer.WriteStartElement("States");
			foreach(var state in m_states) {
				writer.WriteStartElement("State");
				writer.WriteAttributeString("Name", state.Key);
				// Values are stored as ToString text, and Load turns them back through GetValue.
				writer.WriteAttributeString("Value", state.Value.ToString());
				writer.WriteEndElement();
			}
		writer.WriteEndElement();
		
		writer.WriteEndElement();
		
		writer.WriteEndDocument();

		writer.Flush();
		writer.Close();
		
		uint checkSum = CalcChecksumForFile(path);
		
		var document = new System.Xml.XmlDocument();
		// With a null resolver the parser does not fetch external resources referenced by the XML.
		document.XmlResolver = null;
		document.Load(path);
		var checkSumNode = document.CreateNode(System.Xml.XmlNodeType.Element, "checksum", null);
		checkSumNode.InnerText = checkSum.ToString();
		document.DocumentElement.AppendChild(checkSumNode);
		
		writer = System.Xml.XmlWriter.Create(path, settings);
		document.Save(writer);
		writer.Close();
	}
	
	public override bool Load(string fileName)
	{
		try {
			var document = new System.Xml.XmlDocument();
			document.XmlResolver = null;
						
			var path = Path.Combine(Profiles.GetSavePath(), fileName);

			document.Load(path);
			
			var configNode = document.SelectSingleNode("Config");
			if(configNode == null) {
				UnityEngine.Debug.Log("file reading error");
				return false;
			}
			
			var checkSumNode = configNode.SelectSingleNode("checksum");
			if(checkSumNode == null) {
				UnityEngine.Debug.Log("no checksum node");
				return false;
			}
			
			var proveCheck = uint.Parse(checkSumNode.InnerText);
			// After the checksum element is removed, the document is re-serialized to a temp file
			// with the same writer settings Save used. That copy is checksummed, deleted, and
			// compared with the stored value.
			configNode.RemoveChild(checkSumNode);
			
			var settings = new System.Xml.XmlWriterSettings();
			settings.Indent = true;
			settings.Encoding = System.Text.Encoding.UTF8;
			settings.NewLineChars = "\r\n";
			var writer = System.Xml.XmlWriter.Create(path + ".tmp", settings);
			document.Save(writer);
			writer.Flush();
			writer.Close();
			
			uint checkSum = CalcChecksumForFile(path + ".tmp");
			File.Delete(path + ".tmp");
			
			if(proveCheck != checkSum) {
				UnityEngine.Debug.Log("checksum mismatch");
				UnityEngine.Debug.Log("current " + checkSum);
				UnityEngine.Debug.Log("stored " + proveCheck);
				return false;
			}
			
			configNode = document.SelectSingleNode("Config");
			if(configNode == null) {
				UnityEngine.Debug.Log("file reading error");
				return false;
			}
			
			var stateNodeList = configNode.SelectNodes("States/State");
			for(int i = 0; i < stateNodeList.Count; ++i) {
				var state = stateNodeList[i];
				try {
					var stateName = GetSafeNodeAttribute(state, "Name");
					var stateValue = GetSafeNodeAttribute(state, "Value");
					// States with an empty name or value are skipped. An entry that throws, such
					// as a name already in m_states, is logged and skipped without failing the
					// load.
					if(stateName != string.Empty && stateValue != string.Empty) {
						m_states.Add(stateName, GetValue(stateValue));
					}
				}
				catch(System.Exception error) {
					DebugUtils.Log(error.ToString());
				}
			}
			
		} catch(System.Exception e) {
			// Any other error, including a missing file or an unparsable checksum, makes Load
			// return false.
			DebugUtils.Log(e.ToString());
			return false;
		}
		return true;
	}
}

public class AppState
{
	public const string WIDESCREEN = "widescreen";

	/// <summary>
	/// Single shared store; every AppState member acts on it.
	/// </summary>
	static State s_state = new AppConfig();

	public static bool Has(string name)
	{
		return s_state.HasState(name);
	}
	
	public static object Get(string name)
	{
		return s_state.GetState(name);
	}

	public static object Get(string name, object defVal)
	{
		var val = Get(name);
		if(val == null) 
			val = defVal;
		return val;
	}

	public static void Set(string name, bool value)
	{
		s_state.SetState(name, value);
	}

	public static void Set(string name, float value)
	{
		s_state.SetState(name, value);
	}
		
	public static void Set(string name, string value)
	{
		s_state.SetState(name, value);
	}

	/// <summary>
	/// Only the bool overload reports whether it wrote: it returns true when the name was absent.
	/// </summary>
	public static bool SetIfNot(string name, bool value)
	{
		if(!Has(name)) {
			Set(name, value);
			return true;
		}
		return false;
	}

	public static void SetIfNot(string name, float value)
	{
		if(!Has(name)) {
			Set(name, value);
		} 
	}

	public static void SetIfNot(string name, string value)
	{
		if(!Has(name)) {
			Set(name, value);
		} 
	}
	
	public static void Remove(string name)
	{
		s_state.RemoveState(name);
	}

	public static void Reset()
	{
		s_state.ResetStates();
	}

	public static void Save()
	{
		s_state.Save();
	}
	
	public static void Load()
	{
		var path = Path.Combine(Profiles.GetSavePath(), AppConfig.fileName);
		// A missing or rejected file is overwritten with the current in-memory states.
		if(!File.Exists(path) || !s_state.Load(path)) {
			s_state.Save();
		}
	}

	public static bool widescreen
	{
		// Reads false when the key was never set.
		get { 
			bool result = false;
			if(Has(WIDESCREEN)) {
				result = (bool)Get(WIDESCREEN); 
			}
			return result;
		}
		set { Set(WIDESCREEN, value); }
	}
}

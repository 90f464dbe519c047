/*
 * Holds hint data per level (apply-tool tasks, tool tasks, zooms and portals), mini-quest object
 * states and mini-game ready flags, and moves it to and from XML. LoadInfo reads a globalhintinfo
 * element under the given node; when that element is missing, it falls back to LoadInfoFromFile,
 * which loads the hintinfo text asset from Resources and passes its NewProfile root back into
 * LoadInfo. SaveInfo first tries that same fallback when no levels are held, then appends a
 * globalhintinfo element to an existing XML file. ResetGameInfo clears all three collections and
 * reloads from the asset.
 */
using System.Collections.Generic;
using System.Xml;
using System.Text;
using System;
using UnityEngine;

public class GlobalHintData
{
	/// <summary>
	/// Keyed by level name with the "scene_" element prefix removed.
	/// </summary>
	public Dictionary<string, LevelInfo> GameInfo = new Dictionary<string, LevelInfo>();
	
	public List<string> VisitedCandidates = new List<string>();
	
	/// <summary>
	/// Keyed by level name with the "quest_" element prefix removed; each list holds one entry per
	/// object element.
	/// </summary>
	public Dictionary<string, List<MiniQuestsInfo>> MiniQuestsInfo = new Dictionary<string, List<MiniQuestsInfo>>();
	/// <summary>
	/// Maps a mini-game name to its ready flag.
	/// </summary>
	public Dictionary<string, bool> MGReadyStatesInfo = new Dictionary<string, bool>();
	
	private static void ShowLogIfNeeded(string message)
	{
		GlobalHint.ShowLogIfNeeded(message);
	}

	public void LoadInfo(XmlNode node)
	{
		XmlNode xml = node.SelectSingleNode("globalhintinfo");
		
		if (xml != null)
		{
			ShowLogIfNeeded("good load from profile");
			//---------------------------------------
			XmlNode LevelsNode = xml.SelectSingleNode("levels");
			if (LevelsNode != null)
			{
				ShowLogIfNeeded("good levels load");
				
				foreach (XmlNode levelNode in LevelsNode.ChildNodes)
				{
					LevelInfo levelInfo = new LevelInfo();
					// Substring(6) removes the six-character "scene_" prefix written by
					// SaveLevelInfo; a shorter element name throws ArgumentOutOfRangeException.
					string levelName = levelNode.Name.Substring(6);
					//---------------------------------------
					XmlNode applyToolTasksNode = levelNode.SelectSingleNode("applytooltasks");
					// SelectSingleNode returns null for a missing section, and reading ChildNodes
					// on null throws, so every level element needs all four sections;
					// SaveLevelInfo always writes them, even when empty.
					foreach (XmlNode TaskNode in applyToolTasksNode.ChildNodes)
					{
						string zoneName = TaskNode.Attributes.GetNamedItem("zonename").Value;
						string toolName = TaskNode.Attributes.GetNamedItem("toolname").Value;
						// A missing attribute makes GetNamedItem return null and throws here;
						// Boolean.Parse accepts "True" and "False" in any case, which matches what
						// bool.ToString writes.
						bool availability = Boolean.Parse(TaskNode.Attributes.GetNamedItem("available").Value);
						
						levelInfo.RegisterApplyToolTask(zoneName, toolName, availability);
					}
					//---------------------------------------
					XmlNode toolTasksNode = levelNode.SelectSingleNode("tooltasks");
					foreach (XmlNode TaskNode in toolTasksNode.ChildNodes)
					{
						string zoneName = TaskNode.Attributes.GetNamedItem("zonename").Value;
						bool availability = Boolean.Parse(TaskNode.Attributes.GetNamedItem("available").Value);
						
						levelInfo.RegisterToolTask(zoneName, availability);
					}
					//---------------------------------------
					XmlNode zoomNode = levelNode.SelectSingleNode("zooms");
					foreach (XmlNode ZoomNode in zoomNode.ChildNodes)
					{
						string zoomName = ZoomNode.Attributes.GetNamedItem("zoomname").Value;
						string zoneName = ZoomNode.Attributes.GetNamedItem("zonename").Value;
						bool availability = Boolean.Parse(ZoomNode.Attributes.GetNamedItem("available").Value);
						
						levelInfo.RegisterZoom(zoomName, zoneName, availability);
					}
					//---------------------------------------
					XmlNode portalNode = levelNode.SelectSingleNode("portals");
					foreach (XmlNode PortalNode in portalNode.ChildNodes)
					{
						string _levelName = PortalNode.Attributes.GetNamedItem("levelname").Value;
						string zoneName = PortalNode.Attributes.GetNamedItem("zonename").Value;
						bool availability = Boolean.Parse(PortalNode.Attributes.GetNamedItem("available").Value);
						
						levelInfo.RegisterPortal(_levelName, zoneName, availability);
					}
					//---------------------------------------
					
					GameInfo.Add(levelName, levelInfo);
				}
				
			}
			else {
				ShowLogIfNeeded("levels load fail");
			}
			//---------------------------------------
			XmlNode miniquestsNode = xml.SelectSingleNode("miniquests");
			if (miniquestsNode != null)
			{
				ShowLogIfNeeded("good mq load");
				
				foreach (XmlNode quest in miniquestsNode.ChildNodes)
				{
					// Strips the six-character "quest_" prefix written by SaveInfo.
					string _levelName = quest.Name.Substring(6);
					//---------------------------------------
					List<MiniQuestsInfo> _mqInfo = new List<MiniQuestsInfo>();
					
					foreach (XmlNode _object in quest.ChildNodes)
					{
						MiniQuestsInfo mqInfo = new MiniQuestsInfo();
						mqInfo.objectName = _object.Attributes.GetNamedItem("objectname").Value;
						mqInfo.readyStateName = _object.Attributes.GetNamedItem("readystatename").Value;
						mqInfo.readyStateValue = Boolean.Parse(_object.Attributes.GetNamedItem("readystatevalue").Value);
						
						_mqInfo.Add(mqInfo);
					}
					//---------------------------------------
					MiniQuestsInfo.Add(_levelName, _mqInfo);
				}
				
			}
			else {
				ShowLogIfNeeded("mq load fail");
			}
			//---------------------------------------
			XmlNode mgstatesNode = xml.SelectSingleNode("minigamesreadystates");
			if (mgstatesNode != null)
			{
				ShowLogIfNeeded("good mgstates load");
				
				foreach (XmlNode state in mgstatesNode.ChildNodes)
				{
					//---------------------------------------
					string mgName = state.Attributes.GetNamedItem("minigamename").Value;
					bool readyValue = Boolean.Parse(state.Attributes.GetNamedItem("readystate").Value);
					//---------------------------------------
					MGReadyStatesInfo.Add(mgName, readyValue);
				}
				
			}
			else {
				ShowLogIfNeeded("mgstates load fail");
			}
			
		}
		else
		{
			ShowLogIfNeeded("load fail from profile");
			// Only this branch falls back to the packaged asset; a profile that has globalhintinfo
			// but lacks one of its subsections just logs a failure for that part.
			LoadInfoFromFile();
		}
	}
	
	private void LoadInfoFromFile()
	{
		bool _noError = true;
		
		// While NeedCollectGameInfo is true, nothing is loaded and the attempt is logged as a
		// failure.
		if (!GlobalHint.NeedCollectGameInfo)
		{
			XmlDocument doc = new XmlDocument();
			// A null resolver keeps the parser from fetching external resources that the document
			// references.
			doc.XmlResolver = null;
	
			TextAsset res = Resources.Load("global_hint/hintinfo") as TextAsset;
			
			if (res != null)
			{
				doc.Load(new System.IO.MemoryStream(res.bytes));
				
				XmlNode xmlDoc = doc.SelectSingleNode("NewProfile");
				
				// The asset's root must be NewProfile; otherwise xmlDoc is null and this line
				// throws.
				if (xmlDoc.SelectSingleNode("globalhintinfo") != null)
				{
					// This call cannot fall back again, because it runs only when globalhintinfo
					// is present.
					LoadInfo(xmlDoc);
				}
				else
				{
					ShowLogIfNeeded("can't find globalhintinfo node");
					_noError = false;
				}
			}
			else
			{
				ShowLogIfNeeded("can't find hintinfo.xml file");
				_noError = false;
			}
		}
		else
		{
			_noError = false;
		}
		
		if (_noError)
		{
			ShowLogIfNeeded("good load from xml file");
		}
		else
		{
			ShowLogIfNeeded("load fail from xml file");
		}
	}
	
	public void SaveInfo(string fileName)
	{
		
		// An empty level map triggers a load from the asset; if levels are still empty after that,
		// nothing is written, even when mini-quest or mini-game data exists.
		if (GameInfo.Count == 0)
		{
			ShowLogIfNeeded("loading info from xml file for save");
			LoadInfoFromFile();
		}
		
		
		if (GameInfo.Count > 0)
		{
			ShowLogIfNeeded("good save");
			
	        XmlWriterSettings settings = new XmlWriterSettings();
	        settings.Indent = true;
	        settings.Encoding = Encoding.UTF8;
	        settings.NewLineChars = "\r\n";
			
	        XmlDocument doc = new XmlDocument();
	        doc.XmlResolver = null;
	        // The target file must already exist and hold well-formed XML, since the new data is
	        // added to its root element.
	        doc.Load(fileName);
	
	        XmlNode root = doc.DocumentElement;
			//---------------------------------------
			XmlNode xml = doc.CreateNode(XmlNodeType.Element, "globalhintinfo", null);
	        // Each call appends a new globalhintinfo element and leaves any existing one in place;
	        // LoadInfo reads the first match.
	        root.AppendChild(xml);
			//---------------------------------------
	        XmlNode LevelsNode = doc.CreateNode(XmlNodeType.Element, "levels", null);
	        xml.AppendChild( LevelsNode );
			
			foreach(KeyValuePair<string, LevelInfo> item in GameInfo)
			{
				LevelsNode.AppendChild(SaveLevelInfo(doc, item.Key, item.Value));
			}
			//---------------------------------------
			if (MiniQuestsInfo.Count > 0)
			{
				ShowLogIfNeeded("good mq save");
				
		        XmlNode miniquestsNode = doc.CreateNode(XmlNodeType.Element, "miniquests", null);
		        xml.AppendChild( miniquestsNode );
				
				foreach(KeyValuePair<string, List<MiniQuestsInfo>> i in MiniQuestsInfo)
				{
					//---------------------------------------
			        XmlNode quest = doc.CreateNode(XmlNodeType.Element, "quest_"+i.Key, null);
			        miniquestsNode.AppendChild( quest );
					
					foreach(MiniQuestsInfo mq in i.Value)
					{
				        XmlElement newMQNode = doc.CreateElement("object");
				        quest.AppendChild(newMQNode);
						
				        newMQNode.SetAttribute("objectname", mq.objectName);
				        newMQNode.SetAttribute("readystatename", mq.readyStateName);
				        newMQNode.SetAttribute("readystatevalue", mq.readyStateValue.ToString());
					}
				}
				
				
			}
			else {
				ShowLogIfNeeded("mq save fail");
			}
			//---------------------------------------
			if (MGReadyStatesInfo.Count > 0)
			{
				ShowLogIfNeeded("good mgstates save");
				
		        XmlNode mgstatesNode = doc.CreateNode(XmlNodeType.Element, "minigamesreadystates", null);
		        xml.AppendChild( mgstatesNode );
				
				foreach(KeyValuePair<string, bool> d in MGReadyStatesInfo)
				{
					//---------------------------------------
			        XmlElement state = doc.CreateElement("mgstate");
			        mgstatesNode.AppendChild(state);
					
			        state.SetAttribute("minigamename", d.Key);
			        state.SetAttribute("readystate", d.Value.ToString());
					
					//---------------------------------------
				}
				
			}
			else {
				ShowLogIfNeeded("mgstates save fail");
			}
			//---------------------------------------
			XmlWriter writer = XmlWriter.Create(fileName, settings);
	        doc.Save(writer);
			
	        // close writer
	        writer.Close();
		}
		else
		{
			ShowLogIfNeeded("save fail");
		}
	}
		
	/// <summary>
	/// Builds one "scene_" level element whose four sections match the order and attribute names
	/// that LoadInfo reads, writing each section even when it is empty.
	/// </summary>
	private XmlNode SaveLevelInfo(XmlDocument doc, string levelName, LevelInfo levelinfo)
	{
        XmlNode Level = doc.CreateNode(XmlNodeType.Element, "scene_"+levelName, null);
		//---------------------------------------
        XmlNode applyToolTasksNode = doc.CreateNode(XmlNodeType.Element, "applytooltasks", null);
        Level.AppendChild( applyToolTasksNode );
		
		foreach(ApplyToolTasksInfo info in levelinfo.ApplyToolTasks)
		{
	        XmlElement newTask = doc.CreateElement("task");
	        applyToolTasksNode.AppendChild(newTask);
			
	        newTask.SetAttribute("zonename", info.zoneName);
	        newTask.SetAttribute("toolname", info.toolName);
	        newTask.SetAttribute("available", info.available.ToString());
		}
		//---------------------------------------
        XmlNode toolTasksNode = doc.CreateNode(XmlNodeType.Element, "tooltasks", null);
        Level.AppendChild( toolTasksNode );
		
		foreach(ToolTasksInfo info in levelinfo.ToolTasks)
		{
	        XmlElement newTask = doc.CreateElement("task");
	        toolTasksNode.AppendChild(newTask);
			
	        newTask.SetAttribute("zonename", info.zoneName);
	        newTask.SetAttribute("available", info.available.ToString());
		}
		//---------------------------------------
        XmlNode zoomsNode = doc.CreateNode(XmlNodeType.Element, "zooms", null);
        Level.AppendChild( zoomsNode );
		
		foreach(ZoomsInfo info in levelinfo.Zooms)
		{
	        XmlElement newTask = doc.CreateElement("zoom");
	        zoomsNode.AppendChild(newTask);
			
	        newTask.SetAttribute("zoomname", info.zoomName);
	        newTask.SetAttribute("zonename", info.zoneName);
	        newTask.SetAttribute("available", info.available.ToString());
		}
		//---------------------------------------
        XmlNode portalsNode = doc.CreateNode(XmlNodeType.Element, "portals", null);
        Level.AppendChild( portalsNode );
		
		foreach(PortalsInfo info in levelinfo.Portals)
		{
	        XmlElement newTask = doc.CreateElement("portal");
	        portalsNode.AppendChild(newTask);
			
	        newTask.SetAttribute("levelname", info.levelName);
	        newTask.SetAttribute("zonename", info.zoneName);
	        newTask.SetAttribute("available", info.available.ToString());
		}
		//---------------------------------------
		
		return Level;
	}
	
	public void ResetGameInfo()
	{
		if (GameInfo.Count > 0)
		{
			GameInfo.Clear();
		}
		
		if (MiniQuestsInfo.Count > 0)
		{
			MiniQuestsInfo.Clear();
		}
		
		if (MGReadyStatesInfo.Count > 0)
		{
			MGReadyStatesInfo.Clear();
		}
		ShowLogIfNeeded("loading info from file when reset game info");
		// A reset therefore restores the data from the asset rather than leaving it empty, unless
		// NeedCollectGameInfo is true, in which case the collections stay empty.
		LoadInfoFromFile();
	}
}

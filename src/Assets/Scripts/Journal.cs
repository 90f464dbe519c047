/*
 * Keeps the journal's state: a list of unique page names with a current-page cursor, plus pending
 * and completed goal ids, and saves and loads it as XML. AddPage and GoalsAdd post a notification
 * only when they actually add something. Next, Prev and GoToPage move the cursor only inside the
 * list's bounds. Save writes each list as one comma-joined attribute on a Journal element. Load
 * always calls Clear first and then rebuilds the lists from those attributes, so a load replaces
 * the whole state rather than merging into it.
 */
using UnityEngine;
using System.Collections.Generic;

public class Journal{
	public enum TabType {
		Goals,
		Story
	}	

	/// <summary>
	/// Only changed through the property or by Clear, which sets it back to Story.
	/// </summary>
	TabType m_currentTab;
	public TabType currentTab { get{return m_currentTab;} set{m_currentTab = value;} }
	
	/// <summary>
	/// Starts at 0; Next, Prev and GoToPage keep it inside the list, but RemovePage, SortPages and
	/// Load leave or set it without checking.
	/// </summary>
	int m_currentPage;
	public int currentPage { get {return m_currentPage;} }
	
	List<string> m_pages = new List<string>();
	/// <summary>
	/// Returns the live list itself, so a caller's changes go straight into the journal and into
	/// what Save writes.
	/// </summary>
	public List<string> pages { get{return m_pages;} }
	public int pagesCount { get{ return m_pages.Count;} }
		
	/// <summary>
	/// Default string ordering; stored indexes such as the cursor and lastAddedPage are not
	/// remapped, so afterwards they can point at different names.
	/// </summary>
	public void SortPages() {
		m_pages.Sort();
	}
	
	/// <summary>
	/// -1 means no page recorded; Clear leaves this value as it is.
	/// </summary>
	int m_lastAddedPageIdx = -1;
	public int lastAddedPage { get{return m_lastAddedPageIdx;} set{m_lastAddedPageIdx = value;} }

	List<string> m_goals = new List<string>();
	List<string> m_completeGoals = new List<string>();
	/// <summary>
	/// Holds a name only for the moment inside AddPage and is emptied again right after the index
	/// lookup.
	/// </summary>
	string m_lastAddedPage = string.Empty;
	
	public List<string> goals { get{return m_goals;} }
	public int goalsCount { get{ return m_goals.Count;} }
	public List<string> completeGoals { get{return m_completeGoals;} }
	
	/// <summary>
	/// A duplicate name returns early with no notification. A new name is appended, so its index is
	/// the last one, e.g. pages [a, b] plus "c" gives lastAddedPage 2. An empty name is still added
	/// and posted, but it leaves the index unchanged.
	/// </summary>
	public void AddPage(string pageName) {
		if(m_pages.Contains(pageName)) {
			return;
		}
		m_pages.Add(pageName);
		m_lastAddedPage = pageName;
		if(m_lastAddedPage.Length > 0) {
			m_lastAddedPageIdx = m_pages.IndexOf(m_lastAddedPage);
			m_lastAddedPage = string.Empty;
		}
		NotificationCenter.Post("JournalAddPage", this);
	}
	
	/// <summary>
	/// Does not move the cursor or lastAddedPage.
	/// </summary>
	public void RemovePage(string pageName) {
		if(!m_pages.Contains(pageName)) {
			return;
		}
		m_pages.Remove(pageName);
	}
	
	/// <summary>
	/// An id that is already pending or already completed is ignored, so a completed goal can never
	/// become pending again.
	/// </summary>
	public void GoalsAdd(string textId) {
		if(!m_goals.Contains(textId) && !m_completeGoals.Contains(textId)) {			
			m_goals.Add(textId);
			NotificationCenter.Post("JournalAddGoal", this);
		}
	}
	
	/// <summary>
	/// Marks the goal complete by adding it to the completed list; the id stays in goals, and
	/// IsGoalRemoved then reports true.
	/// </summary>
	public void GoalsRemove(string textId) {
		if(!m_completeGoals.Contains(textId)) {
			m_completeGoals.Add(textId);
		}
	}

	public bool IsGoalRemoved(string textId) {
		return m_completeGoals.Contains(textId);
	}
	
	public bool Next() {
		// With an empty list Count-1 is -1, so this is false and the cursor stays put.
		if(m_currentPage < m_pages.Count-1) {
			m_currentPage++;
			return true;
		}
		return false;
	}
	
	public bool Prev() {
		if(m_currentPage > 0) {
			m_currentPage--;
			return true;
		}
		return false;
	}
	
	public int GetPageIndex(string pageName) {
		return m_pages.IndexOf(pageName);
	}
	
	public bool GoToPage(int index) {
		// Accepts only 0 through Count-1; e.g. with 3 pages, 3 is refused and the cursor keeps its
		// old value.
		if(index < 0 || index > m_pages.Count-1) {
			return false;
		}
		m_currentPage = index;
		return true;
	}
	
	public void Save(System.Xml.XmlWriter writer) {		
		// With no pages nothing is written, even if goals exist; Load then finds no Journal node
		// and leaves everything cleared.
		if(m_pages.Count < 1) {
			return;
		}
		writer.WriteStartElement("Journal");
			writer.WriteAttributeString("CurrentStoryPage", m_currentPage.ToString());
			writer.WriteAttributeString("LastAddedPage", m_lastAddedPageIdx.ToString());

			string pagesStr = string.Empty;
			foreach(string page in m_pages) {
				// Each entry gets a trailing comma, e.g. [a, b] builds "a,b,", and the Substring
				// below trims it to "a,b".
				pagesStr += page + ",";
			}
			if(pagesStr.Length > 0) {			
				pagesStr = pagesStr.Substring(0, pagesStr.Length-1);
				writer.WriteAttributeString("StoryPages", pagesStr);
			}

			pagesStr = string.Empty;
			foreach(string page in m_goals) {
				pagesStr += page + ",";
			}
			// An empty list writes no attribute at all, and Load treats a missing or empty value
			// as an empty list.
			if(pagesStr.Length > 0) {
				pagesStr = pagesStr.Substring(0, pagesStr.Length-1);
				writer.WriteAttributeString("Goals", pagesStr);
			}
			
			pagesStr = string.Empty;
			foreach(string page in m_completeGoals) {
				pagesStr += page + ",";
			}
			if(pagesStr.Length > 0) {
				pagesStr = pagesStr.Substring(0, pagesStr.Length-1);
				writer.WriteAttributeString("GoalsRemoved", pagesStr);
			}
		writer.WriteEndElement();
	}
	
	public void Clear() {
		m_pages.Clear();
		m_goals.Clear();
		m_completeGoals.Clear();
		m_currentTab = TabType.Story;
		m_currentPage = 0;
	}
	
	public void Load(System.Xml.XmlNode node) {
		System.Xml.XmlNode journalNode = node.SelectSingleNode("Journal");
		// Clearing before the node check means a save without a Journal element still resets the
		// journal to empty.
		Clear();
		if(journalNode != null) {
			m_currentPage = XMLTools.GetAttributeInt(journalNode, "CurrentStoryPage", 0);
			// 0 and -1 are the fallbacks passed for attributes that cannot be read.
			m_lastAddedPageIdx = XMLTools.GetAttributeInt(journalNode, "LastAddedPage", -1);
			
			string storyPages = XMLTools.GetAttributeString(journalNode, "StoryPages");
			if(storyPages != string.Empty) {
				string[] pages = storyPages.Split(',');
				foreach(string page in pages) {
					// Repeated names in the saved string are kept only once.
					if(!m_pages.Contains(page)) {
						m_pages.Add(page);
					}
				}
			}
			
			// Completed goals are read before pending ones, so the filter below can drop pending
			// ids that are already complete.
			storyPages = XMLTools.GetAttributeString(journalNode, "GoalsRemoved");
			if(storyPages != string.Empty) {
				string[] goals = storyPages.Split(',');
				foreach(string goal in goals) {
					if(!m_completeGoals.Contains(goal)) {
						m_completeGoals.Add(goal);
					}
				}
			}
			
			storyPages = XMLTools.GetAttributeString(journalNode, "Goals");
			if(storyPages != string.Empty) {
				string[] goals = storyPages.Split(',');
				foreach(string goal in goals) {
					if(!m_goals.Contains(goal) && !m_completeGoals.Contains(goal)) {
						m_goals.Add(goal);	
					}
				}
			}
		}
	}
}

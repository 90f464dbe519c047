/*
 * Controls a closable area of a hidden-object scene. Clicking the in-trigger opens it, showing its
 * sprites and the out-trigger, and clicking the out-trigger closes it again. Opening and closing
 * also update HiddenObjectPanel highlights for unfinished find tasks, giving inversed objects the
 * opposite flag, then raise onOpen or onClose and onToggle. Separate enabled and activated flags
 * gate both actions and decide which trigger takes mouse input, and a cloned tip holder is shown
 * over the in-trigger while the zone is deactivated.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class HiddenObjectActiveZone{
	private List<Sprite> m_objects;
	private List<Sprite> m_inversedObjects;
	
	private GameElement m_triggerIn;
	private GameElement m_inTipHolder;
	private GameElement m_triggerOut;
	
	public Action onOpen;
	public Action onClose;
	
	public System.Action<bool> onToggle;
	
	private bool m_enabled  = true;
	private bool m_activated  = true;
	
	/// <summary>
	/// Starts true, so Open is ignored until the zone has been closed once.
	/// </summary>
	private bool m_open = true;
	
	public string SoundOpen = string.Empty;
	public string SoundClose = string.Empty;
	
	public HiddenObjectActiveZone (GameElement triggerIn, GameElement triggerOut, List<Sprite> objects) {
		m_triggerIn = triggerIn;
		m_triggerOut = triggerOut;
		
		// Copy of the in-trigger, one unit nearer on z and with a zoom cursor.
		m_inTipHolder = m_triggerIn.CloneElement();
		
		Vector3 pos  = m_inTipHolder.transform.localPosition;
		pos.z--;
		m_inTipHolder.transform.localPosition = pos;
		m_inTipHolder.cursor = Cursor.Type.Zoom;
		m_inTipHolder.name = m_triggerIn.name + "_tip";
		

		// Copied, so later removals do not touch the caller's list.
		m_objects = new List<Sprite>(objects);
		
		
		
		if(m_triggerIn != null) {
			m_triggerIn.cursor = global::Cursor.Type.HandAnimated;
			m_triggerIn.onMouseClick += Open;
		}
		if(m_triggerOut != null) {
			m_triggerOut.cursor = global::Cursor.Type.HandAnimated;
			m_triggerOut.onMouseClick += Close;
		}
		foreach(Sprite o in m_objects){
			// Back-reference that lets each HOItem find its zone.
			HOItem item = o.gameObject.GetComponent<HOItem>();
			if(item != null){
				item.zone = this;
			}
		}
	}
	private void EnableSparkle(){
		// Sparkle object stored on the in-trigger under "sparkle"; it is shown only while the zone
		// is closed.
		if(m_triggerIn != null && m_triggerIn.userInfo.ContainsKey("sparkle")){
			GameObject sparkle = m_triggerIn.userInfo["sparkle"] as GameObject;
			sparkle.SetActive(!open);
		}
	}
	private void DisableSparkle(){
		if(m_triggerIn != null && m_triggerIn.userInfo.ContainsKey("sparkle")){
			GameObject sparkle = m_triggerIn.userInfo["sparkle"] as GameObject;
			sparkle.SetActive(false);
		}
	}
	public void Open(MouseResponder trigger = null){
		// Ignored when disabled, deactivated or already open, so repeated clicks do nothing.
		if(!m_enabled || !m_activated || m_open){
			return;	
		}
		m_open = true;
		foreach(Sprite o in m_objects){
			o.Show();
			o.ignoreMouse = false;
		}
		if(m_triggerOut != null){
			m_triggerOut.ignoreMouse = false;
			if(m_triggerOut.renderer != null){
				m_triggerOut.renderer.enabled = true;
			}
		}
		if(m_triggerIn != null){
			m_triggerIn.Hide();
		}
		// Sound plays only for a click, since the trigger supplies the Screen found at its root;
		// programmatic calls stay silent.
		if(SoundOpen != string.Empty && trigger != null){
			trigger.transform.root.GetComponent<Screen>().PlaySound(SoundOpen, false);
		}
		foreach(Sprite o in m_objects){
			// Every enclosed sprite must carry a FindObjectTask under "fo_task"; unfinished ones
			// are unhighlighted while open and highlighted while closed.
			FindObjectTask task  = o.userInfo["fo_task"] as FindObjectTask;
			if(!task.complete){
				HiddenObjectPanel.HighlightAZEnclosedItem(o.name, false);
			}
		}
		// Inversed objects get the opposite highlight flag.
		if(m_inversedObjects != null){
			foreach(Sprite o in m_inversedObjects){
				HiddenObjectPanel.HighlightAZEnclosedItem(o.name, true);
			}
		}
		// onOpen runs before onToggle(true); Close keeps the same order.
		if(onOpen != null){
			onOpen();
		}
		if(onToggle != null){
			onToggle(true);
		}
	}
	public void Close(MouseResponder trigger = null){
		if(!m_enabled || !m_activated || !m_open){
			return;	
		}
		m_open = false;
		foreach(Sprite o in m_objects){
			o.Hide();
			o.ignoreMouse = true;
		}
		if(m_triggerOut != null){
			m_triggerOut.ignoreMouse = true;
			if(m_triggerOut.renderer != null){
				m_triggerOut.renderer.enabled = false;
			}
		}
		if(m_triggerIn != null){
			m_triggerIn.Show();
		}
		if(SoundClose != string.Empty && trigger != null){
			trigger.transform.root.GetComponent<Screen>().PlaySound(SoundClose, false);
		}
		foreach(Sprite o in m_objects){
			FindObjectTask task  = o.userInfo["fo_task"] as FindObjectTask;
			if(!task.complete){
				HiddenObjectPanel.HighlightAZEnclosedItem(o.name, true);
			}
		}
		if(m_inversedObjects != null){
			foreach(Sprite o in m_inversedObjects){
				HiddenObjectPanel.HighlightAZEnclosedItem(o.name, false);
			}
		}
		if(onClose != null){
			onClose();
		}
		if(onToggle != null){
			onToggle(false);
		}
	}
	
	/// <summary>
	/// Matches the task-completion signature; drops the sprite behind a finished FindObjectTask so
	/// later opens and closes skip it.
	/// </summary>
	public void RemoveObjFromList(Task task){
		FindObjectTask fTask = task as FindObjectTask;
		if(fTask != null && fTask.reference != null){
			Sprite obj = fTask.reference.GetComponent<Sprite>();
			if(obj != null){
				m_objects.Remove(obj);
			}
		}
	}
	

	
	public bool activated{
		get{
			return m_activated;
		}
		set{
			m_activated = value;
			// Deactivated: neither trigger takes clicks, and the tip holder is shown.
			if(!m_activated){
				m_triggerIn.ignoreMouse = true;
				if(m_triggerOut != null){
					m_triggerOut.ignoreMouse = true;
				}
				m_inTipHolder.Show();
			}else{
				// Reactivated: the in-trigger is clickable only when closed, and the out-trigger
				// only when open.
				m_triggerIn.ignoreMouse = m_open;
				if(m_triggerOut != null){
					m_triggerOut.ignoreMouse = !m_open;
				}
				m_inTipHolder.Hide();
			}
		}
	}

	public void Activate(){
		this.activated = true;
	}
	
	public void Deactivate(){
		this.activated = false;
	}
	
	
	public bool enabled{
		get{
			return m_enabled;
		}
		set{
			if(!value){
				this.activated = false;
				Close();
			}
			m_enabled = value;
			// Disabled: the in-trigger and tip holder are hidden and the out-trigger is blocked.
			// Enabling shows both and restores mouse input the same way activation does.
			if(!m_enabled){
				m_triggerIn.Hide();
				if(m_triggerOut != null){
					m_triggerOut.ignoreMouse = true;
				}
				m_inTipHolder.Hide();
			}else{
				m_triggerIn.Show();
				m_triggerIn.ignoreMouse = m_open;
				if(m_triggerOut != null){
					m_triggerOut.ignoreMouse = !m_open;
				}
				m_inTipHolder.Show();
			}
		}
	}

	public void Enable(){
		this.enabled = true;
	}
	
	public void Disable(){
		this.enabled = false;
	}
	
	public bool open{
		get{
			return m_open;
		}
	}
	
	public GameElement triggerIn {
		get {
			return m_triggerIn;
		}
	}
	public  GameElement tipInHolder {
		get { return m_inTipHolder; }
	}
	
	public void SetInversedObjects(List<Sprite> objs){
		// Stored by reference, not copied; each object's task removes it from this list when
		// completed.
		m_inversedObjects = objs;
		foreach(Sprite o in m_inversedObjects){
			FindObjectTask task = o.userInfo["fo_task"] as FindObjectTask;
			task.onComplete += RemoveObjFromInversedList;
		}
	}
	
	public void RemoveObjFromInversedList(Task task){
		if(m_inversedObjects == null){
			return;
		}
		FindObjectTask fTask = task as FindObjectTask;
		if(fTask != null && fTask.reference != null){
			Sprite obj = fTask.reference.GetComponent<Sprite>();
			if(obj != null){
				m_inversedObjects.Remove(obj);
			}
		}
	}
}

/*
 * Profile chooser that shows profile names in at most six sprites named "textZone" and marks the
 * selected one by opacity. New asks for a name; the dialog's Cancel is disabled when there are no
 * profiles, and names matching an existing one are rejected. Delete asks for confirmation, removes
 * the profile and shifts the remaining labels up. OK makes the selected profile current, applies
 * it, posts ProfileChoosed, saves and closes. Label i always sits in text zone i.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ProfilesScreen : Screen
{
	public TextButton		m_btnNew;
	public TextButton		m_btnOk;
	public TextButton		m_btnDelete;
	public ColorPlane		m_fade;
	
	/// <summary>
	/// Indexed in parallel with _textZones; _selectedIndex addresses both, and -1 means no
	/// selection.
	/// </summary>
	private List<TextMesh>    _lables     = new List<TextMesh>();
	private List<Sprite>	  _textZones  = new List<Sprite>();
	
	private int				  _selectedIndex = -1;
	
	private const int		 _maxProfiles = 6;

	public override void Start()
	{
		base.Start();
		
		// The zone order is the order GetObjects returns, and label i is parented to the i-th zone
		// found.
		foreach(var zone in ComponentExtensions.GetObjects<Sprite>(this,false))
		{
			if(zone.name.Contains("textZone"))
			{
				_textZones.Add(zone);
				zone.onMouseClick += (responder) =>
				{
					// A click on a zone selects it only if the zone holds a label's TextMesh, so
					// empty zones ignore clicks.
					if(ComponentExtensions.GetObject<TextMesh>(responder,"") != null)
					    Select(_textZones.IndexOf(responder as Sprite));
				};
			}
		}
		
		m_btnNew.onMouseClick +=
		(btnNew)=>
		{
			if(_lables.Count < _maxProfiles)
			{
				// With no profiles yet, the name dialog opens with Cancel disabled.
				if(_lables.Count == 0)
					ShowNewProfileScreen(true);
				else
					ShowNewProfileScreen(false);
			}
			else
				MessageDialog.DoShow("message_dialog",Localization.GetString("profile_many_players"));
		};
		m_btnDelete.onMouseClick +=
		(btnDelete)=>
		{
			if(_lables.Count > 0 && _selectedIndex != -1)
			{
				// Phones get a separate confirmation dialog layout.
				string dialog = App.isPhone ? "yesno_dialog_mobile" : "yesno_dialog";
				RequestDialog<bool>.DoShow(dialog,
				(diallog)=>
				{
					if(diallog.result)
					{
						DeleteLabel(_selectedIndex);
						ResortLables();
		
						if(_lables.Count > 0)
							Select(0);
						else
						{
							Unselect();
							NotificationCenter.Post("LastProfileDelete", this, null);
						}
					}
					
					// This check sits outside the confirmed branch, so an empty list always
					// reopens the new-profile prompt.
					if(_lables.Count == 0)
						ShowNewProfileScreen(true);
				},Localization.GetString("profile_want_delete"));
			}
		};
		m_btnOk.onMouseClick +=
		(btnOk)=>
		{
			Profiles.SetCurrent(_lables[_selectedIndex].text);
			Profiles.ApplyCurrent();
			NotificationCenter.Post("ProfileChoosed", this, null);
			
			Profiles.Save();
			
			Close();
		};
		
		
		// AddLabel selects each label as it is added, so when no name matches the current profile
		// the last label stays selected.
		foreach(var profile in Profiles.GetProfileNames())
			AddLabel(profile);
		for(int i = 0 ; i < _lables.Count ; i ++)
		{	
			if(Profiles.current != null && Profiles.current.name == _lables[i].text)
				Select(i);
		}
		
		if(_lables.Count == 0)
			ShowNewProfileScreen(true);
	}
	
	private TextMesh CreateText(string text, int index, string fontName)
	{
		TextMesh t = TextMeshExtensions.CreateTextMesh(text,fontName,10f,false);
		t.transform.parent = _textZones[index].transform;
		t.lineSpacing = 0.7f;
		if(App.isPhone) t.transform.localScale = Vector3.one;
		t.transform.localPosition = new Vector3(0f, 0f, -1f);
		// sharedMaterial changes the colour for every text that uses this material.
		t.renderer.sharedMaterial.color = new Color32(0,0,0,255);
		return t;
	}
	
	/// <summary>
	/// Creates the label in the next free zone, selects it and registers the name with Profiles.
	/// </summary>
	private void AddLabel(string text)
	{
		_lables.Add(CreateText(text, _lables.Count, "nrkis"));
		Select(_lables.Count - 1);
		
		Profiles.AddProfile(text);
	}
	
	private void DeleteLabel(int index)
	{
		Profiles.Remove(_lables[index].text);	
		DestroyImmediate(_lables[index].gameObject);
		_lables.RemoveAt(index);
		
		// The first remaining profile becomes current right after a deletion.
		if (_lables.Count > 0)
			Profiles.SetCurrent(_lables[0].text);
	}
	
	private void Select(int index)
	{
		// The previous highlight is cleared before the new index is shown.
		if (_selectedIndex != -1)
			_textZones[_selectedIndex].opacity = 0f;
		_selectedIndex = index;
		_textZones[index].opacity = 1f;
	}
	
	private bool IsExistName(string name)
	{
		// The compare ignores case and outer spaces, so "  bob " matches an existing "BOB".
		name = name.Trim();		// Remove leading and trailing spaces.
		foreach(var lbl in _lables)
		{
			if(name.ToUpper() == lbl.text.ToUpper())
				return true;
		}
		return false;
	}
	
	private void ShowNewProfileScreen(bool isDisableCancel)
	{
		RequestDialog<string>.DoShow("newProfile",
		(input)=>{
			// An empty result means the name dialog was cancelled.
			if(input.result != string.Empty)
			{
				if(IsExistName(input.result))
					MessageDialog.DoShow("message_dialog",Localization.GetString("profile_name_taken"));
				else
					AddLabel(input.result);
			}
		},null,isDisableCancel);
	}
	
	private void Unselect()
	{
		if (_selectedIndex != -1)
		{	_textZones[_selectedIndex].opacity = 0f;
			_selectedIndex = -1;
		}
	}
	
	private void ResortLables()
	{
		// Labels shift down after RemoveAt. For example, deleting index 1 of 3 moves the former
		// label 2 into zone 1.
		for(int i = 0 ; i < _textZones.Count ; i ++)
		{
			if(_lables.Count <= i) 
				break;
			_lables[i].transform.parent = _textZones[i].transform;
			_lables[i].transform.localPosition = new Vector3(0f, 0f, -1f);
		}
		
	}
	
	
	public override void OnResignTop ()
	{	
		FadeOut();
		base.OnResignTop ();
	}
	
	public override void OnBecameTop ()
	{
		FadeIn();
		base.OnBecameTop ();
	}
	
	private void Close()
    {
		// Same closing guard as the options screen: m_fade.ignoreMouse marks a close already in
		// progress.
		if (m_fade!=null && m_fade.ignoreMouse)
			return;
		
		if (m_screenStack != null)
			m_screenStack.Pop(this);
		
		if(m_fade!= null)
			m_fade.ignoreMouse = true;
		
		m_btnDelete.Disable();
		m_btnNew.Disable();
		m_btnOk.Disable();
    }
}

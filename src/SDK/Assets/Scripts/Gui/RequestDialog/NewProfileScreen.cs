/*
 * Dialog that asks for a profile name and returns it as its string result. Cancel returns an empty
 * string. OK returns the field text, and so does leaving the field with non-empty text. Only
 * letters and digits are accepted as typed symbols. When there is no current profile, the field is
 * pre-filled with a localized placeholder that the first edit strips off; otherwise the selection
 * layer is hidden and OK starts disabled.
 */
using System;
using UnityEngine;


public class NewProfileScreen : RequestDialog<string>
{	
	[SerializeField]
	TextButton		m_btnOk;
	[SerializeField]
	TextButton		m_btnCancel;
	[SerializeField]
	TextEdit		m_textEdit;
	[SerializeField]
	TextMesh		m_enterYourNameTitle;
	
	[SerializeField]
	Sprite			m_layerNameSelection;
	
	[SerializeField]
	Sprite			m_background;
	
	private bool 	m_ignoreTextUpdate	= false;
	
	public override void Start()
	{
		base.Start();
		
		// Cancel is disabled when the dialog was shown with a user-info value of true, so a name
		// must be given.
		if (s_userInfo != null && (bool)s_userInfo)
			m_btnCancel.Disable();
		
		m_btnCancel.onMouseClick += 
			(MouseResponder cancel) =>
		{
			// An empty result marks the dialog as cancelled for the caller.
			result = string.Empty;
			Close();
		};

		m_btnOk.onMouseClick += 
			(MouseResponder ok) =>
		{
			result = m_textEdit.Text;
			Close();
		};
		
		m_textEdit.onFocusOut += 
			(TextEdit text) =>
		{
			m_textEdit.editField.onMouseClick(m_textEdit.editField);
			if(text.Text.Length > 0)
			{
				result = text.Text;
				Close();
			}
		};
		
		m_textEdit.SymbolValidating += 
			(char c)=>{return Char.IsLetterOrDigit(c);};	
		
		// firstChange is captured and cleared by the text-change handler below, so the placeholder
		// is stripped only once.
		bool firstChange = Profiles.current == null;
		if(firstChange)
		{
			m_textEdit.Text = Localization.GetString("profile_name");
		}
		else
		{
			m_layerNameSelection.Hide();
			m_btnOk.Disable();
		}
		
		m_textEdit.onTextChange +=
			(TextEdit text)=>
			{
				if(firstChange)
				{
					int head = Localization.GetString("profile_name").Length;
					firstChange = false;
					m_layerNameSelection.Hide();
					// Typing is assumed to be appended after the placeholder. If the placeholder
					// is 4 characters and the field now holds those 4 plus "A", only "A" is kept.
					// A field shorter than the placeholder is cleared.
					text.Text = text.Text.Length < head ? "" : text.Text.Substring(head);
				}
			
			
				if(text.Text.Length == 1 && text.Text == " ")
				{
						// The flag keeps the next change that reaches the else branch, such as one
						// raised by this reset, from playing the typing sound.
						m_ignoreTextUpdate = true;
						text.Text = "";
				}
				else
				{
					if(!m_ignoreTextUpdate)
						AudioSystem.PlaySound("common/print_letter");
					m_ignoreTextUpdate = false;
				}
			
				// OK is enabled only while some text is present.
				m_btnOk.enabled = text.Text.Length > 0;
			};
	
		m_enterYourNameTitle.text = Localization.GetString("enter_your_name");
	}
	
	protected override void Close()
	{
		base.Close();
		// Both buttons are disabled after closing so a late click cannot set the result again.
		m_btnOk.Disable();
		m_btnCancel.Disable();
	}
}

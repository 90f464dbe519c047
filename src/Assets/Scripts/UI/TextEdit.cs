/*
 * A single-line text field drawn in a TextMesh. While it is focused, a trailing "|" acts as the
 * caret. Clicking the field focuses it, and Enter removes the caret and raises onFocusOut.
 * Characters come from OnGUI key events and pass through the validator, maxLength and a width
 * lock. Every edit goes through UpdateText, which redraws the text and locks further typing once
 * the rendered width passes the field width minus reserveRange.
 */
using UnityEngine;

public class TextEdit : MonoBehaviourEx {
	public Sprite editField;
	public TextMesh textMesh;
	public float textMeshOffsetY;
	
	/// <summary>
	/// Margin, in field units, subtracted from the field width before the width lock applies.
	/// </summary>
	public float reserveRange = 40;
	public bool isFocusOnStart = true;
	/// <summary>
	/// -1 means there is no length limit.
	/// </summary>
	public int maxLength = -1;
	public Color m_textColor = Color.white;
	private string m_text = string.Empty;
	
	public System.Action<TextEdit> onTextChange;
	public System.Action<TextEdit> onFocusIn;
	public System.Action<TextEdit> onFocusOut;
	
	public delegate bool SymbolValidatingDelegate(char symbol);
	public SymbolValidatingDelegate SymbolValidating;	//Delegate for symbol validating TRUE-accept symbol : FALSE-deny symbol
	
	private bool m_isLockEntered = false;
	private bool m_isFocused = false;

	public bool IsFocused {
		get { return m_isFocused; }
	}
	
	public string Text {
		get { return m_text; }
		// Setting Text always redraws it with the caret, even when the field is not focused.
		set { m_text = value; UpdateText(); }
	}
	
	
	void Start () {
		NotificationCenter.AddObserver("wasLoadingPageLoaded", OnLPLoaded);
		
		if(textMesh == null) {
			textMesh = CreateText(string.Empty, "maiandra");
		}
		else {
			textMesh.transform.parent = transform;
			textMesh.transform.localPosition = new Vector3(0, textMeshOffsetY, -1f);
			textMesh.anchor = TextAnchor.MiddleCenter;
			m_text = textMesh.text; //Init m_text
			// Cuts the design-time text at the first "|", dropping the caret and anything after
			// it.
			if(m_text.Contains("|")) {
				m_text = m_text.Substring(0, m_text.IndexOf("|"));
				textMesh.text = m_text + (isFocusOnStart?string.Empty:"|");
			}
		}
		textMesh.renderer.sharedMaterial.color = m_textColor;
		
		editField.onMouseClick += delegate(MouseResponder responder) {
			if(!m_isFocused) {
				m_isFocused = true;
				textMesh.text = m_text + "|";
				if(onFocusIn != null) {
					onFocusIn(this);
				}
			}
		};
		
		if(isFocusOnStart) {
			m_isFocused = true;
			textMesh.text += "|";
		}
	}
	
	void OnDestroy() {
		NotificationCenter.RemoveObserver(OnLPLoaded);		
	}
	
	void OnLPLoaded(Notification notify) {
	}
	
	bool isEnterPressed { get { return Input.GetKeyDown(KeyCode.Return); } }
	
	public override void DoUpdate(float timeDelta) {
		if(m_isFocused && !isEnterPressed) {
			KeyboardListener();
		}
		// Assumes the displayed text ends with the caret and removes that last character.
		if(isEnterPressed && m_isFocused) {
			textMesh.text = textMesh.text.Substring(0, textMesh.text.Length-1);
			m_isFocused = false;
			if(onFocusOut != null) {
				onFocusOut(this);
			}
		}
	}
	
	void OnGUI() {
		Event e = Event.current;
		if(e.type == EventType.KeyDown) {
			// Backspace arrives as the '\b' character, so it is turned into a key press.
			if(e.character == '\b') {	//Backspace
				InputKey(KeyCode.Backspace);
			}
			else
			if(char.IsLetterOrDigit(e.character) || char.IsSymbol(e.character) || char.IsWhiteSpace(e.character)) {
				InputChar(e.character);
			}
			else {
				
				InputKey(e.keyCode);
			}
		}
	}
	
	void KeyboardListener(string inputString) {
		foreach (char c in inputString) {
			InputChar(c);			
		}
	}
	
	void InputChar(char c) {
		// A validator returning false drops the character before any other check.
		if(SymbolValidating != null && !SymbolValidating(c)) {
			return;
		}
		
		// Once locked, new characters are ignored, but deleting still works because InputKey does
		// not check the lock.
		if(m_isLockEntered == false) {
			
			// E.g. with maxLength 5, "abcde" accepts no more characters.
			if(maxLength == -1 || m_text.Length < maxLength) {
				m_text += c;
				UpdateText();
			}
		}
	}
	
	void InputKey(KeyCode key) {
		if(key == KeyCode.Backspace || key == KeyCode.Delete) {
			if(m_text.Length > 0) {
				m_text = m_text.Substring(0, m_text.Length-1);
				UpdateText();
			}
		}
	}
	
	void KeyboardListener() {
	}
	
	TextMesh CreateText(string text, string fontName) {
		TextMesh tm = TextMeshExtensions.CreateTextMesh(text, fontName, 12, false, 0, string.Empty);
		tm.transform.parent = transform;
		tm.transform.localPosition = new Vector3(0, textMeshOffsetY, -1);
		tm.renderer.sharedMaterial.color = m_textColor;
		return tm;
	}
	
	void UpdateText() {
		int oldLength = textMesh.text.Length;
		textMesh.text = m_text + "|";

		// E.g. a field 300 wide with the default reserve of 40 locks once the text is wider than
		// 260. The character that crossed the limit stays, and no change event fires for it.
		if(textMesh.renderer.bounds.size.x > editField.width - reserveRange) {
			m_isLockEntered = true;
		}
		else {
			m_isLockEntered = false;
			if(onTextChange != null) {
				// Skips the event when the old display was only the caret and the text is still
				// empty.
				if(oldLength > 1 || m_text.Length > 0) {
					onTextChange(this);
				}
			}
		}
	}
}

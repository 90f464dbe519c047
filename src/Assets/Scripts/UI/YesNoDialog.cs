/*
 * A yes/no dialog with a bool result: OK sets true and Cancel sets false, then Close runs the
 * callback and disables both buttons. A message width of 0 falls back to 350.
 */
using UnityEngine;

public class YesNoDialog : RequestDialog<bool> {
	
	[SerializeField]
	private Button m_btnOk;
	[SerializeField]
	private Button m_btnCancel;
	[SerializeField]
	private int m_messageWidth;
	
	
	public override void Start()
	{
		base.Start();
		
		if(m_messageWidth == 0) {
			m_messageWidth = 350;
		}
		
		m_btnOk.onMouseClick += delegate(MouseResponder ok) {
			result = true;
			Close();
		};
		
		m_btnCancel.onMouseClick += delegate(MouseResponder cancel) {
			result = false;
			Close();
		};
		
		if (m_textMesh != null)
		{
			m_textMesh.text = s_message;
			m_textMesh.AlignWords(m_messageWidth);
		}
	}
	
	protected override void Close()
	{
		// The base runs the callback first, so the buttons are disabled only after it returns.
		base.Close();
		m_btnOk.Disable();
		m_btnCancel.Disable();
	}
}

/*
 * Transaction that passes its stored string to its stored callback when executed.
 */
using System;

internal class TextTransaction : Transaction {
	private Action<string>	m_action;
	private string				m_text;

	public TextTransaction(Action<string> action, string text)
	{
		m_action	= action;
		m_text		= text;
	}

	public override void Execute()
	{
		m_action(m_text);
	}
}

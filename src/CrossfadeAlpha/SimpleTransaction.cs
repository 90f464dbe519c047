/*
 * Transaction that runs a stored parameterless callback when executed.
 */
using System;

internal class SimpleTransaction : Transaction
{
	private System.Action m_action;

	public SimpleTransaction(System.Action action)
	{
		m_action = action;
	}

	public override void Execute()
	{
		m_action();
	}
}

/*
 * Instant action that calls a stored delegate at the moment it is started on a target; a null
 * delegate is skipped.
 */
using UnityEngine;
using System;

namespace Actions
{
	public class CallFunc : ActionInstant
	{
		protected System.Action m_delegate;
		
	    public CallFunc()
		{
		}

	    public bool InitWithTarget(System.Action aDelegate)
		{
			m_delegate = aDelegate;
			return true;
		}

	    public override void StartWithTarget(GameObject aTarget)
		{
			base.StartWithTarget(aTarget);
			if (m_delegate != null)
			{
				m_delegate();
			}
		}

	    /// <summary>
	    /// The copy shares the same delegate, so a clone calls the same method.
	    /// </summary>
	    protected void Copy(CallFunc action)
		{
			base.Copy(action);
			action.InitWithTarget(m_delegate);
		}
	   
	    public static CallFunc Create(System.Action aDelegate)
		{
			CallFunc func = new CallFunc();
			func.InitWithTarget(aDelegate);
			
			return func;
		}
	}
}

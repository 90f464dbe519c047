/*
 * Instant action that calls a one-argument delegate with data stored at creation, at the moment it
 * is started on a target. T must be a reference type so that the data can default to null.
 */
using UnityEngine;
using System;

namespace Actions
{
	public class CallFuncArg<T> : ActionInstant where T: class
	{
		protected Action<T> m_delegate;
		protected T m_data;
		
	    public CallFuncArg()
		{
		}

	    /// <summary>
	    /// Without data, the delegate is later called with null.
	    /// </summary>
	    public bool InitWithTarget(Action<T> aDelegate)
		{
			return InitWithTarget(aDelegate, null);
		}

	    public bool InitWithTarget(Action<T> aDelegate, T data)
		{
			m_delegate = aDelegate;
			m_data = data;
			return true;
		}

	    public override void StartWithTarget(GameObject aTarget)
		{
			base.StartWithTarget(aTarget);
			if (m_delegate != null)
			{
				m_delegate(m_data);
			}
		}

	    /// <summary>
	    /// The clone reuses both the delegate and the same data reference.
	    /// </summary>
	    protected void Copy(CallFuncArg<T> action)
		{
			base.Copy(action);
			action.InitWithTarget(m_delegate, m_data);
		}
	   
	  
	    public static CallFuncArg<T> Create(Action<T> aDelegate)
		{
			return Create(aDelegate, null);
		}

	    public static CallFuncArg<T> Create(Action<T> aDelegate, T data)
		{
			CallFuncArg<T> func = new CallFuncArg<T>();
			func.InitWithTarget(aDelegate, data);
			
			return func;
		}
	}
}

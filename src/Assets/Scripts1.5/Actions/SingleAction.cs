/*
 * Adds a duration and a Reverse hook to Action; the base Reverse only logs and returns null, so
 * subclasses must supply their own.
 */
using UnityEngine;
using System;

namespace Actions
{
	public class SingleAction : Action
	{
		protected float m_duration;
		
		public SingleAction()
		{
		}
		
		public float duration { 
			get	{ return m_duration; } 
			set	{ m_duration = value; }
		}
		
		public virtual SingleAction Reverse()
		{
			Debug.Log("implement me.");
			return null;
		}

	    protected void Copy(SingleAction action)
		{
			base.Copy(action);
			
			action.duration = duration;
		}
	}
}

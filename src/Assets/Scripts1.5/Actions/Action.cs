/*
 * Base of the action system: an action holds a target GameObject, is started on it, is advanced
 * through Step or Update, and is stopped, which drops the target.
 */
using UnityEngine;
using System;
using System.Reflection;

namespace Actions
{
	public class Action
	{
		protected GameObject m_target;
		
	    public Action()
		{
			m_target = null;
		}
		
		public GameObject target { get { return m_target; } 
			set	{ m_target = value;} }
		
		/// <summary>
		/// A plain action counts as finished immediately.
		/// </summary>
		virtual public bool isDone { get { return true; } }
		
		public virtual void Stop()
		{
			m_target = null;
		}
		
		public virtual void StartWithTarget(GameObject aTarget)
		{
			m_target = aTarget;
		}

		public virtual void Update(float time)
		{
		}

	    public virtual void Step( float dt ) 
		{
		}

	    protected void Copy(Action action)
		{
			action.target = target;
		}

	    /// <summary>
	    /// Creates a new instance of the runtime type through its parameterless constructor. It
	    /// then looks up a non-public Copy that takes that type and invokes it, so the subclass's
	    /// Copy chain fills in the new object.
	    /// </summary>
	    public Action Clone()
		{
			Type type = this.GetType();
			
			object action = Activator.CreateInstance(type);
			MethodInfo methodInfo = type.GetMethod("Copy", BindingFlags.Instance | BindingFlags.NonPublic, null, new Type[]{type}, null);
			methodInfo.Invoke(this, new object[]{action});

			return (Action)action;
		}
	}
}

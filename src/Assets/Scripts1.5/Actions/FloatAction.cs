/*
 * Sets the property by reflection on every update, linearly between from and to; the object is
 * fixed at init, so the action's target GameObject is not what gets changed.
 */
using UnityEngine;
using System.Reflection;

namespace Actions
{
	// Animates a float property of an object, named by its name, from one value to another.
	public class FloatAction : ActionInterval
	{
		protected string m_name;
		protected object m_object;
		protected float m_from;
		protected float m_to;
		protected PropertyInfo m_property;

	    public FloatAction() : base()
		{
		}

	    public bool InitWithDuration(string name, object obj, float duration, float from, float to)
		{
			if (InitWithDuration(duration))
			{
				m_name = name;
				m_object = obj;
				m_from = from;
				m_to = to;

				// Only properties, public or not, are found; a field with that name is not.
				m_property = obj.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				// A missing property is logged, but init still returns true, and Update then does
				// nothing.
				if (m_property == null)
				{
					Debug.LogError("FloatAction: " + obj.GetType().Name + " has no \"" + name + "\".");
				}
				return true;
			}

			return false;
		}

	    public override void Update(float time)
		{
			// Example: from 10 to 20 at time 0.25 gives 12.5.
			float value = m_from + (m_to - m_from) * time;
			if (m_property != null)
			{
				m_property.SetValue(m_object, value, null);
			}
		}

	    protected void Copy(FloatAction action)
		{
			base.Copy(action);
			action.InitWithDuration(m_name, m_object, duration, m_from, m_to);
		}

	    public static FloatAction Create(string name, object obj, float duration, float from, float to)
		{
			FloatAction action = new FloatAction();
			action.InitWithDuration(name, obj, duration, from, to);

			return action;
		}
	}
}

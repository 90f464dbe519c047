/*
 * Looks the property up once by reflection when initialized, then on each update writes a value
 * interpolated between the two ends.
 */
using UnityEngine;
using System.Reflection;

namespace Actions
{
	// Animates a Vector3 property of an object, named by its name, from one value to another.
	public class Vector3Action : ActionInterval
	{
		protected string m_name;
		protected object m_object;
		protected Vector3 m_from;
		protected Vector3 m_to;
		protected PropertyInfo m_property;

	    public Vector3Action() : base()
		{
		}

	    public bool InitWithDuration(string name, object obj, float duration, Vector3 from, Vector3 to)
		{
			if (InitWithDuration(duration))
			{
				m_name = name;
				m_object = obj;
				m_from = from;
				m_to = to;

				// Public and non-public instance properties both match, and obj must not be null
				// because GetType is called on it. A missing property is logged but init still
				// succeeds, and updates then compute values without writing them.
				m_property = obj.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (m_property == null)
				{
					Debug.LogError("Vector3Action: " + obj.GetType().Name + " has no \"" + name + "\".");
				}
				return true;
			}

			return false;
		}

	    public override void Update(float time)
		{
			// This is not clamped: from (0,0,0) to (10,0,0), time 0.3 gives (3,0,0) and time 1.2
			// gives (12,0,0).
			Vector3 value = m_from + (m_to - m_from) * time;
			if (m_property != null)
			{
				m_property.SetValue(m_object, value, null);
			}
		}

	    protected void Copy(Vector3Action action)
		{
			base.Copy(action);
			action.InitWithDuration(m_name, m_object, duration, m_from, m_to);
		}

	    public static Vector3Action Create(string name, object obj, float duration, Vector3 from, Vector3 to)
		{
			Vector3Action action = new Vector3Action();
			action.InitWithDuration(name, obj, duration, from, to);

			return action;
		}
	}
}

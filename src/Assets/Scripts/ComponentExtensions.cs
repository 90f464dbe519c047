using UnityEngine;
using System.Collections.Generic;

public static class ComponentExtensions
{
	// The T components of the children (of all descendants when searchRecursively), not of the component's own object.
	public static List<T>	GetObjects<T>(this Component component, bool searchRecursively) where T : Component
	{
		List<T> result = new List<T>();
		foreach (Transform child in component.transform)
		{
			T c = child.GetComponent<T>();
			if (c != null)
			{
				result.Add(c);
			}
			if (searchRecursively)
			{
				result.AddRange(GetObjects<T>(child, true));
			}
		}
		return result;
	}

	// The first child (or descendant) named name, any name when it is empty, that has a T component.
	public static T	GetObject<T>(this Component component, string name, bool searchRecursively = false) where T : Component
	{
		foreach (T c in GetObjects<T>(component, searchRecursively))
		{
			if (string.IsNullOrEmpty(name) || c.name == name)
			{
				return c;
			}
		}
		return null;
	}

	public static GameObject	GetChild(this Component component, string name, bool searchRecursively)
	{
		Transform child = component.transform.Find(name);
		if (child != null || !searchRecursively)
		{
			return child != null ? child.gameObject : null;
		}
		foreach (Transform c in component.transform)
		{
			GameObject found = GetChild(c, name, true);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}
}

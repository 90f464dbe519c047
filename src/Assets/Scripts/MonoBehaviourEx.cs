using UnityEngine;
using System.Collections.Generic;
using System;
using System.Reflection;
using Actions;

public class MonoBehaviourEx : MonoBehaviour
{
	[SerializeField] private bool m_manualUpdate;
	
	private bool m_frozen;

	public virtual void	OnFreeze()
	{
	}

	public virtual void	OnUnFreeze()
	{
	}

	public bool	frozen
	{
		get { return m_frozen; }
	}

	public ActionManager	actionManager
	{
		get
		{
			ActionManager aManager = GetComponent<ActionManager>();
			if (aManager == null)
			{
				aManager = gameObject.AddComponent<ActionManager>();
			}
			return aManager;
		}
	}

	public void	Freeze()
	{
		if (m_frozen == false)
		{
			m_frozen = true;
			OnFreeze();
		}
	}

	public void	UnFreeze()
	{
		if (m_frozen == true)
		{
			m_frozen = false;
			OnUnFreeze();
		}
	}

	public bool	manualUpdate
	{
		get { return m_manualUpdate; }
		set { m_manualUpdate = value; }
	}

	public virtual void	DoUpdate(float timeDelta)
	{

	}

	void	Update()
	{
		if (m_frozen == false && m_manualUpdate == false)
		{
			DoUpdate(Time.deltaTime);
		}
	}

	public virtual void	WillDestroy()
	{
		Freeze();
	}

	public virtual void	Detach()
	{
		transform.parent = null;
	}

	public virtual void	Destroy()
	{
		GameObject.Destroy(gameObject);
	}

	public Actions.Action	RunAction(Actions.Action action)
	{
		return RunAction(action, gameObject);
	}

	public Actions.Action	RunAction(Actions.Action action, GameObject target)
	{
		ActionManager aManager = gameObject.GetComponent<ActionManager>();
		if (aManager == null)
		{
			aManager = gameObject.AddComponent<ActionManager>();
		}
		aManager.RunAction(action, target);
		return action;
	}

	public static T GetComponentInChild<T>(GameObject parent, string childName) where T : Component
	{
		if (parent == null)
		{
			return null;
		}

		foreach (Transform child in parent.transform)
		{
			if (child.name == childName)
			{
				T bc = child.GetComponent<T>();
				if (bc != null)
				{
					return bc;
				}
			}
		}
		return null;
	}

	public T GetComponentInChild<T>(string childName) where T : Component
	{
		foreach (Transform child in transform)
		{
			if (child.name == childName)
			{
				T bc = child.GetComponent<T>();
				if (bc != null)
				{
					return bc;
				}
			}
		}
		return null;
	}

	public GameObject GetObjectInChild(string childName)
	{
		foreach (Transform child in transform)
		{
			if (child.name == childName)
			{
				return child.gameObject;
			}
		}
		return null;
	}

	public List<T>	GetObjects<T>(bool searchRecursively = false) where T : Component
	{
		return ComponentExtensions.GetObjects<T>(this, searchRecursively);
	}

	public T GetObject<T>(string name = "", bool searchRecursively = false) where T : Component
	{
		return ComponentExtensions.GetObject<T>(this, name, searchRecursively);
	}

	public GameObject GetChild(string name, bool searchRecursively = false)
	{
		return ComponentExtensions.GetChild(this, name, searchRecursively);
	}

	public Timer AddTimer(float delay, Action<Timer> onFinish)
	{
		return AddTimer(delay, onFinish, false);
	}

	public Timer AddTimer(float time, Action<Timer> callback, bool cyclic)
	{
		Timer timer = gameObject.AddComponent<Timer>();
		timer.Init(time, callback, cyclic);
		return timer;
	}

	public void Invoke(string methodName, float time)
	{
		AddTimer(time, (Timer t) => { DoInvoke(methodName); });
	}
	private void DoInvoke(string methodName)
	{
		Type type = GetType();
		MethodInfo mi = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);
		type = type.BaseType;
		while (mi == null && type != null)
		{
			mi = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);
			type = type.BaseType;
		}

		if (mi != null)
		{
			mi.Invoke(this, null);
		}
		else
		{
			UnityEngine.Debug.Log("failed to call " + methodName + " for " + name + " (" + GetType() + ")");
		}
	}

	public void InvokeRepeating(string methodName, float time)
	{
		AddTimer(time, (Timer t) => { DoInvoke(methodName); }, true);
	}

	public void InvokeRepeating(string methodName, float time, float repeatRate)
	{
		AddTimer(time, (Timer t) => 
			       { 
						DoInvoke(methodName);
						InvokeRepeating(methodName, repeatRate);
					});
	}

	public GameObject	Root
	{
		get
		{
			Transform root = transform;
			while (root.parent != null)
			{
				root = root.parent;
			}
			return root.gameObject;
		}
	}
}

using UnityEngine;
using System.Collections.Generic;

// Runs the Actions.Action objects given to it, each on its own target:
// an action starts when it is run, steps once a frame until it is done, then stops.
public class ActionManager : MonoBehaviour
{
	private List<Actions.Action> m_actions = new List<Actions.Action>();

	public Actions.Action RunAction(Actions.Action action)
	{
		return RunAction(action, gameObject);
	}

	public Actions.Action RunAction(Actions.Action action, GameObject target)
	{
		if (!m_actions.Contains(action))
		{
			m_actions.Add(action);
		}
		action.StartWithTarget(target);
		return action;
	}

	public void RemoveAllActions()
	{
		List<Actions.Action> actions = m_actions;
		m_actions = new List<Actions.Action>();

		foreach (Actions.Action action in actions)
		{
			action.Stop();
		}
	}

	public void RemoveAllActionByType<T>() where T : Actions.Action
	{
		foreach (Actions.Action action in m_actions.ToArray())
		{
			if (action is T)
			{
				RemoveAction(action);
			}
		}
	}

	private void RemoveAction(Actions.Action action)
	{
		if (m_actions.Remove(action))
		{
			action.Stop();
		}
	}

	void Update()
	{
		float dt = Time.deltaTime;

		foreach (Actions.Action action in m_actions.ToArray())
		{
			// removed by an action stepped before it in this frame
			if (!m_actions.Contains(action))
			{
				continue;
			}

			// the target was destroyed: the action goes without a step
			if (action.target == null)
			{
				RemoveAction(action);
				continue;
			}

			action.Step(dt);

			if (action.isDone)
			{
				RemoveAction(action);
			}
		}
	}
}

public static class ActionManagerExtensions
{
	public static ActionManager GetActionManager(this Component component)
	{
		ActionManager aManager = component.GetComponent<ActionManager>();
		if (aManager == null)
		{
			aManager = component.gameObject.AddComponent<ActionManager>();
		}
		return aManager;
	}
}

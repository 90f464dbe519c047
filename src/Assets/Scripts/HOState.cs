/*
 * Tracks the progress of a two-stage object by name. The progress is a bit mask stored as a float
 * in GameState, under the name with a fixed suffix added.
 */
using UnityEngine;

public static class HOState
{
	public const string HOStatePrefix = "_ho_stact";
	public const int Disabled = 0;
	public const int State1Enabled = (1 << 0);
	public const int State1Complete = (1 << 1);
	public const int State2Enabled = (1 << 2);
	public const int State2Complete = (1 << 3);

	public static void ProgressTo(string hoName, int progress)
	{
		SetState(hoName,	progress	);
	}

	public static int GetState(string hoName)
	{
		int value = GetStateOriginal(hoName);
		// Returns the first stage that is enabled but not yet complete. For a stored value of 7
		// (stage 1 enabled and complete, stage 2 enabled), the result is State2Enabled.
		if ((value & State1Enabled) != 0 && (value & State1Complete) == 0) {
			return State1Enabled;
		}
		if ((value & State2Enabled) != 0 && (value & State2Complete) == 0) {
			return State2Enabled;
		}
		return Disabled;
	}

	public static int GetStateOriginal(string hoName)
	{
		object data = GameState.Get(hoName + HOStatePrefix);
		if (data != null)
		{
			// The value is stored as a float, so it is rounded back to an int mask here.
			return Mathf.RoundToInt((float)data);
		}
		else
		{
			return Disabled;
		}
	}

	public static void SetState(string hoName, int state)
	{
		// The new bits are ORed into the stored mask, so progress bits can be added but never
		// cleared.
		GameState.Set(hoName + HOStatePrefix, (float)(GetStateOriginal(hoName) | state));
	}
}

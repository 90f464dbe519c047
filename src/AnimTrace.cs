/*
 * Stores keys of one value type and turns a time into a value for the setter delegate. Adding only
 * flags the list unsorted; minTime, maxTime and Animate sort on demand, and Animate resumes its
 * search at the key it stopped at last time.
 */
using System.Collections.Generic;
using UnityEngine;

// Keyframe traces of the game's own Animator: keys of (time, value); Animate(time) interpolates between the keys
// around that time and passes the value to the setter. Serializable, so that a copied Animator gets its own keys.
[System.Serializable]
public class AnimKey<T>
{
	public float time;

	public T value;
}

[System.Serializable]
public class AnimKeyFloat : AnimKey<float>
{
}

[System.Serializable]
public class AnimKeyVector2 : AnimKey<Vector2>
{
}

[System.Serializable]
public abstract class AnimTrace<TKey, TValue> where TKey : AnimKey<TValue>, new()
{
	protected List<TKey> m_keys = new List<TKey>();

	protected bool m_unsorted;

	protected int m_currentKey;

	public System.Action<TValue> setter;

	protected abstract TValue Interpolate(TValue from, TValue to, float t);

	public bool empty
	{
		get
		{
			return this.m_keys.Count == 0;
		}
	}

	public int keysCount
	{
		get
		{
			return this.m_keys.Count;
		}
	}

	// the key the last Animate stopped at: where the next one starts looking
	public int currentKey
	{
		get
		{
			return this.m_currentKey;
		}
		set
		{
			this.m_currentKey = value;
		}
	}

	public float minTime
	{
		get
		{
			this.SortIfNeeded();
			// Needs at least one key; on an empty trace the index is out of range and throws.
			return this.m_keys[0].time;
		}
	}

	public float maxTime
	{
		get
		{
			this.SortIfNeeded();
			return this.m_keys[this.m_keys.Count - 1].time;
		}
	}

	public TKey GetKey(int index)
	{
		return this.m_keys[index];
	}

	/// <summary>
	/// An exactly equal time overwrites that key's value; any other time, however close, adds a new
	/// key.
	/// </summary>
	public void AddKey(TValue value, float time)
	{
		foreach (TKey key in this.m_keys)
		{
			if (key.time == time)
			{
				key.value = value;
				return;
			}
		}
		// Only an append earlier than the last key breaks the order, so in-order appends never
		// trigger a sort.
		if (this.m_keys.Count > 0 && time < this.m_keys[this.m_keys.Count - 1].time)
		{
			this.m_unsorted = true;
		}
		TKey newKey = new TKey();
		newKey.time = time;
		newKey.value = value;
		this.m_keys.Add(newKey);
	}

	public void RemoveKey(float time)
	{
		this.m_keys.RemoveAll((TKey key) => key.time == time);
	}

	public void Reserve(int nKeys)
	{
		if (this.m_keys.Capacity < nKeys)
		{
			this.m_keys.Capacity = nKeys;
		}
	}

	public void Clear()
	{
		this.m_keys.Clear();
		this.m_currentKey = 0;
		this.m_unsorted = false;
	}

	public void SortIfNeeded()
	{
		if (this.m_unsorted)
		{
			this.m_keys.Sort((TKey a, TKey b) => a.time.CompareTo(b.time)); // AddKey keeps one key a time
			this.m_unsorted = false;
		}
	}

	public void Shift(float time)
	{
		foreach (TKey key in this.m_keys)
		{
			key.time += time;
		}
	}

	public void Animate(float time)
	{
		if (this.m_keys.Count == 0)
		{
			return;
		}
		this.SortIfNeeded();
		int last = this.m_keys.Count - 1;
		// Clamped because keys may have been removed or cleared since the last call, or currentKey
		// set from outside.
		int i = Mathf.Clamp(this.m_currentKey, 0, last);
		// Moves to the last key at or before time, or stays at 0 before the first key; key times
		// 0, 1, 2 and time 1.5 give i = 1.
		while (i > 0 && this.m_keys[i].time > time)
		{
			i--;
		}
		while (i < last && this.m_keys[i + 1].time <= time)
		{
			i++;
		}
		this.m_currentKey = i;
		TKey key = this.m_keys[i];
		TValue value = key.value;
		// Before the first key or past the last one the end value is held; in the example t = (1.5
		// - 1) / (2 - 1) = 0.5.
		if (i < last && time > key.time)
		{
			TKey next = this.m_keys[i + 1];
			value = this.Interpolate(key.value, next.value, (time - key.time) / (next.time - key.time));
		}
		if (this.setter != null)
		{
			this.setter(value);
		}
	}
}

[System.Serializable]
public class AnimTraceFloat : AnimTrace<AnimKeyFloat, float>
{
	protected override float Interpolate(float from, float to, float t)
	{
		return Mathf.Lerp(from, to, t);
	}
}

[System.Serializable]
public class AnimTraceVector2 : AnimTrace<AnimKeyVector2, Vector2>
{
	protected override Vector2 Interpolate(Vector2 from, Vector2 to, float t)
	{
		return Vector2.Lerp(from, to, t);
	}
}

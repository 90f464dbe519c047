/*
 * Static shortcuts that read and write named flags and values in the current profile's state. Each
 * call goes through Profiles.current, so it acts on whichever profile is current at that moment.
 */
using System.Collections.Generic;

public static class GameState
{
	public static bool Has(string name)
	{
		return Profiles.current.HasState(name);
	}
	
	public static object Get(string name)
	{
		return Profiles.current.GetState(name);
	}

	public static object Get(string name, object defVal)
	{
		var val = Get(name);
		// A null result from GetState is replaced by defVal.
		if(val == null) 
			val = defVal;
		return val;
	}

	public static Dictionary<string, object> GetAll()
	{
		return Profiles.current.states;
	}

	public static void Set(string name, bool value)
	{
		Profiles.current.SetState(name, value);
	}

	public static void Set(string name, float value)
	{
		Profiles.current.SetState(name, value);
	}
		
	public static void Set(string name, string value)
	{
		Profiles.current.SetState(name, value);
	}

	/// <summary>
	/// Stores true, so the flag's presence can be tested with Has(name).
	/// </summary>
	public static void Set(string name)
	{
		Profiles.current.SetState(name, true);
	}

	public static bool SetIfNot(string name, bool value)
	{
		// The bool overloads return true only when they wrote a value; the float and string
		// overloads return nothing.
		if(!Has(name)) {
			Set(name, value);
			return true;
		}
		return false;
	}

	public static bool SetIfNot(string name)
	{
		if (!Has(name)) {
			Set(name, true);
			return true;
		}
		return false;
	}

	public static void SetIfNot(string name, float value)
	{
		if(!Has(name)) {
			Set(name, value);
		} 
	}

	public static void SetIfNot(string name, string value)
	{
		if(!Has(name)) {
			Set(name, value);
		} 
	}
	
	public static void Remove(string name)
	{
		Profiles.current.RemoveState(name);
	}

	public static void Reset()
	{
		Profiles.current.ResetStates();
	}
}

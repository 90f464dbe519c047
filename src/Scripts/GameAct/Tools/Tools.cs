/*
 * Keeps a lazily built registry of tool templates, while each tool's per-game state lives in the
 * current profile behind Profiles.current. Add clones a registered template into the profile, so
 * changes to the profile's copy leave the template as it was. The code here treats a tool whose
 * state equals 1 as alive, and the listing and readiness checks filter on that value.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Tools
{
	
	/// <summary>
	/// Stays null until the first Registered call, which builds the dictionary and registers the
	/// dummy tool.
	/// </summary>
	private static Dictionary<string, Tool> s_tools=null;

	private static void Create()
	{
		s_tools=new Dictionary<string, Tool>();
		RegisterTool( new Tool("dummy", "zaldano_shared_res/tools/dummy_item_icon", "zaldano_shared_res/tools/dummy_item") { pieces = 2 } );
	}

	public static void RegisterTool( Tool tool )
	{
		// Dictionary.Add throws ArgumentException if a tool with the same name is already
		// registered.
		Registered().Add( tool.name, tool );
	}

	public static Dictionary<string, Tool> Registered()
	{
		
		if(s_tools==null)
		{
			Create();
		}
		
		return s_tools;
	}

	public static string[] GetAll()
	{
		return Profiles.current.GetTools();
	}

	public static List<Tool> GetAllAlive()
	{
		List<Tool> tools = new List<Tool>();
		
		string[] allTools = Profiles.current.GetTools();
		
		foreach(string name in allTools)
		{
			Tool tool = Get( name );
			
			if( tool.state == 1 )
				tools.Add( tool );
		}
		
		return tools;
	}

	public static List<string> GetAllAliveNames()
	{
		List<string> tools = new List<string>();
		
		string[] allTools = Profiles.current.GetTools();
		
		foreach(string name in allTools)
		{
			Tool tool = Get( name );
			
			if( tool.state == 1 )
				tools.Add( tool.name );
		}
		
		return tools;
	}

	public static Tool Get( string name )
	{
		return Profiles.current.GetTool( name  );
	}

	public static bool Have (string name )
	{
		return Profiles.current.GetTool( name )!=null;
	}

	public static bool HaveAlive( string name )
	{
		Tool tool = Profiles.current.GetTool( name );
		return tool != null && tool.state == 1;
	}
	
	public static Tool Add( string name )
	{
		// The indexer throws KeyNotFoundException for an unregistered name; the clone is what the
		// profile stores and mutates.
		Tool tool = Registered()[name].Clone();
		
		Profiles.current.AddTool( tool );
		
		return tool;
	}
	
	public static void Set( string name, int state )
	{
		Get(name).state = state;
	}

	public static void Remove( string name )
	{
		Profiles.current.RemoveTool( name );
	}

	public static bool AlreadyBeenUsed( string name )
	{
		// True for a tool that is still owned but no longer alive, for example after a single-use
		// tool had its state set to 0.
		return Have( name ) && !HaveAlive( name );
	}
	
	public static bool ReadyToUse( string name )
	{
		if( HaveAlive( name ) )
		{
			// A one-piece tool is ready as soon as it is alive; otherwise every piece must be
			// found, so pieces 2 with piecesFound 1 gives false.
			if( Get(name).pieces == 1 ) return true;
			
			return Get(name).pieces == Get(name).piecesFound;
		}
		
		return false;
	}
}

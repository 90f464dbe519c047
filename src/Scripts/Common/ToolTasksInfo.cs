/// <summary>
/// Pair a zone name, and in the second type a tool name, with availability.
/// </summary>
public struct ToolTasksInfo
{
	public string zoneName;
	public bool available;
}

public struct ApplyToolTasksInfo
{
	public string zoneName;
	public string toolName;
	public bool available;
}

/// <summary>
/// Структура описывающая доступность портала
/// </summary>
public struct PortalsInfo
{
	/// <summary>
	/// Имя локации, в которой находится портал
	/// </summary>
	public string levelName;

	/// <summary>
	/// Имя зоны, в которой находится портал
	/// </summary>
	public string zoneName;

	/// <summary>
	/// доступен портал или нет
	/// </summary>
	public bool available;
}

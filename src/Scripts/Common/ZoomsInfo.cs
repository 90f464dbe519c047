/// <summary>
/// Структура описывающая доступность зума
/// </summary>
public struct ZoomsInfo
{
	/// <summary>
	/// Имя зума
	/// </summary>
	public string zoomName;

	/// <summary>
	/// Имя зоны, в которой находится зум
	/// </summary>
	public string zoneName;

	/// <summary>
	/// доступен зум или нет
	/// </summary>
	public bool available;
}

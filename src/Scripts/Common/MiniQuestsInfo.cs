/// <summary>
/// Структура описывающая текущее состояние мини-квеста
/// </summary>
public struct MiniQuestsInfo
{
	/// <summary>
	/// Имя объекта на который перешёл игрок
	/// </summary>
	public string objectName;

	/// <summary>
	/// Имя стейта объекта в который переключился
	/// </summary>
	public string readyStateName;

	/// <summary>
	/// Значение стейта в который переключился объект
	/// </summary>
	public bool readyStateValue;
}

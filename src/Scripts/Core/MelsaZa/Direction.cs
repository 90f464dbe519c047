/*
 * Four directions plus None, separate from the global Up/Down Direction.
 */
namespace MelsaZa
{
	public enum Direction {
		Left,
		Right,
		Up,
		Down,
		None
	};
}

/// <summary>
/// Global two-value vertical direction, Up or Down.
/// </summary>
public enum Direction {
	Up,
	Down
};

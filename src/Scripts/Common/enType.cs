/// <summary>
/// Produce kinds and colours, each enumeration ending in None.
/// </summary>
public enum enType {
	Tomatoes,
	Peppers,
	Beets,
	Grapes,
	None
};

public enum enColor {
	Yelov,
	Red,
	Green,
	None
};

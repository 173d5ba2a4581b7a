/// <summary>
/// Lists the six portal colours, from Blue at 0 to White at 5.
/// </summary>
public enum PortalColor {
	Blue,
	Red,
	Magenta,
	Green,
	Yellow,
	White,
}

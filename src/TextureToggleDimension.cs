/// <summary>
/// Two texture dimension choices, X1 and X2, valued 0 and 1.
/// </summary>
public enum TextureToggleDimension{
	X1,
	X2
}

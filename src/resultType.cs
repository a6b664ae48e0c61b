/// <summary>
/// The screens Results.show can open.
/// </summary>
public enum resultType {
	YOU_WON,
	YOU_LOST,
	CONGRATS,
	BURNED
}

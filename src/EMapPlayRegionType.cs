/// <summary>
/// Play region types; NONE is 2, the last value, not the default.
/// </summary>
public enum EMapPlayRegionType
{
	PAD,
	MIXER,
	NONE
}

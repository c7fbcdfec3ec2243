/// <summary>
/// Play region sides; LEFT is 0, the enum's default value.
/// </summary>
public enum EMapPlayRegionSide
{
	LEFT,
	RIGHT,
	CENTER
}

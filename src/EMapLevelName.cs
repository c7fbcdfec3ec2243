/// <summary>
/// Map level names, BASIC (0) through TECH (5); CTrackList.MapInfo stores one.
/// </summary>
public enum EMapLevelName
{
	BASIC,
	NORMAL,
	HARD,
	MEGA,
	GIGA,
	TECH
}

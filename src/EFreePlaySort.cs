/// <summary>
/// Orders for the free-play list; DEFAULT is 0, the enum's default.
/// </summary>
public enum EFreePlaySort
{
	DEFAULT,
	TITLE,
	LEVEL,
	SCORE,
	BPM,
	GENRE,
	MISS
}

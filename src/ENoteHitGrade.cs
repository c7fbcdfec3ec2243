/// <summary>
/// Note hit grades, PERFECT (0) through MISS (2).
/// </summary>
public enum ENoteHitGrade
{
	PERFECT,
	GOOD,
	MISS
}

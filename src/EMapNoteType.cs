/// <summary>
/// Map note types, TAP (0) through CHAIN (3).
/// </summary>
public enum EMapNoteType
{
	TAP,
	HOLD,
	SUB,
	CHAIN
}

// From the best grade down.
public enum EGameGrade
{
	O,
	Y,
	X,
	S,
	A,
	B,
	C,
	D,
	E,
	F
}

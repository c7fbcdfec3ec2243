/// <summary>
/// Free-play pages; REGULAR is another name for MAIN_MENU, value 0.
/// </summary>
public enum EFreePlayPage
{
	MAIN_MENU,
	REGULAR = MAIN_MENU,
	EXTRA,
	EVENT
}

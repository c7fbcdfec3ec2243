public enum EFreePlayPage
{
	MAIN_MENU,
	REGULAR,
	EXTRA,
	EVENT
}

/// <summary>
/// Network save actions: WRITE (0) or READ_DEFER (1).
/// </summary>
public enum ENetworkSaveAction
{
	WRITE,
	READ_DEFER
}

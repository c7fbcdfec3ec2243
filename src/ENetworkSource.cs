/// <summary>
/// Network sources; LOCAL_OR_REMOTE is the only value.
/// </summary>
public enum ENetworkSource
{
	LOCAL_OR_REMOTE
}

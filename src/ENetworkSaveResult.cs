/// <summary>
/// Network save outcome; SUCCEED is 0, the enum's default value.
/// </summary>
public enum ENetworkSaveResult
{
	SUCCEED,
	FAILED
}

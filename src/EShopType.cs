/// <summary>
/// Shop types: CODE (0) and SHARE (1).
/// </summary>
public enum EShopType
{
	CODE,
	SHARE
}

/// <summary>
/// Shop item kinds, PACKAGE (0) through BITS (4).
/// </summary>
public enum EShopItemType
{
	PACKAGE,
	ITEM,
	RANK,
	PREMIUM,
	BITS
}

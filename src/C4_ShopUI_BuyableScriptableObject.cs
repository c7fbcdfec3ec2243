/*
 * Base data asset for one shop row. Managers find rows by exact string match on UID, and copy the
 * purchased flag onto the row's buy button.
 */
using UnityEngine;
 
public abstract class C4_ShopUI_BuyableScriptableObject : ScriptableObject
{

	[SerializeField]
	[Tooltip("The Global Unique ID for an event music purchase, any search will rely on this UID")]
	public string UID;

	[SerializeField]
	[Tooltip("indicate whether a buyable object (a row) has been fully purchased, a row will be darkened if this is true And a update is called")]
	public bool alreadyFullyPurchased;
	
}

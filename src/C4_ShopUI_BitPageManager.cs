/*
 * Builds and refreshes the rows of the bit shop page. For each row the base manager asks for, it
 * makes a holder object at that row's height and puts an instantiated bit prefab under it. The
 * holder carries a data holder component, and the prefab's buy button is wired to the base class's
 * buy action.
 */
using UnityEngine;

public class C4_ShopUI_BitPageManager : C4_ShopUI_BuyableObjectBaseManager<C4_ShopUI_BitPageManager, C4_ShopUI_BitDataScriptableObject>
{
    public GameObject bitPrefab;

    protected override void createSingleBuyableObject(int row)
    {
        // The holder is stored at index row before anything else, so updateSingleBuyableObject,
        // called at the end, can reach it.
        GameObject holder = new GameObject();
        holderGameObjectList[row] = holder;
        Vector3 holderPosition = new Vector3(0,
            C4_ShopUI_Utility.GetWorldHeight(row, overrideRowHeight), 0);
        holder.transform.parent = this.transform;
        holder.transform.localPosition = holderPosition;

        GameObject prefab = Instantiate(
            bitPrefab
            , Vector3.zero
            , Quaternion.identity
            ) as GameObject;
        prefab.transform.parent = holder.transform;
        prefab.transform.localPosition = new Vector3(960, 0, 1);
        //this z is to ensure UI layer overlay in proper order



        //generate holder
        C4_ShopUI_BitDataHolder buyableObjectDataHolder = holder.AddComponent<C4_ShopUI_BitDataHolder>();

        //link buttons
        C4_ShopUI_BitPrefabButtonsReference buttonsReference =
            holder.GetComponentInChildren<C4_ShopUI_BitPrefabButtonsReference>();
        // The buttons reference gets the holder's data component, so a buy press can report which
        // bit is in that row.
        buttonsReference.dataHolder = buyableObjectDataHolder;
        buttonsReference.onBuyButtonPressEvent += new C4_ShopUI_BitPrefabButtonsReference.OnPackageButtonPressEvent(actionToBuyButtonPress);

        //update data (also update holder's data)
        updateSingleBuyableObject(row);
    }

    /// <summary>
    /// Row spacing passed to GetWorldHeight when each holder is placed.
    /// </summary>
    public int overrideRowHeight = 189;
    /// <summary>
    /// Reads entry row of concreteBuyableScriptableObjectList, so that list and
    /// holderGameObjectList must both have that index. Inactive children are included when finding
    /// the name and price setters.
    /// </summary>
    public override void updateSingleBuyableObject(int row)
    {
        holderGameObjectList[row].name = "bit - " + concreteBuyableScriptableObjectList[row].bitName;

        holderGameObjectList[row].GetComponentInChildren<C4_ShopUI_BitPage_SetBitName>(true).SetBitName(concreteBuyableScriptableObjectList[row].bitName);
        holderGameObjectList[row].GetComponentInChildren<C4_ShopUI_BitPage_SetBitPrice>(true).SetPrice(concreteBuyableScriptableObjectList[row].bitPrice);

        holderGameObjectList[row].GetComponent<C4_ShopUI_BitDataHolder>().bitDataScriptableObject
            = concreteBuyableScriptableObjectList[row];
    }

	
}

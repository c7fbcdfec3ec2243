/*
 * Turns presses of the row's buy and detail CUI_Buttons into events that carry the item data held
 * in dataHolder. The item page manager assigns dataHolder and subscribes when it builds the row.
 */
using UnityEngine;

public class C4_ShopUI_ItemPrefabButtonsReference : MonoBehaviour
{
    [HideInInspector]
    public C4_ShopUI_ItemDataHolder dataHolder;
    public Transform buyButtonHolder;
    public Transform detailButtonHolder;
    public Transform detailButtonBackHolder;



    /// <summary>
    /// The animator's onCollapse uses this same signature, so one handler type serves buy, detail
    /// and back.
    /// </summary>
    public delegate void OnItemButtonPressEvent(C4_ShopUI_ItemDataScriptableObject itemData);
    public event OnItemButtonPressEvent onBuyButtonPressEvent;
    public event OnItemButtonPressEvent onDetailButtonPressEvent;

    void Start()
    {
        CUI_Button buyButton = buyButtonHolder.GetComponentInChildren<CUI_Button>();
        CUI_Button detailButton = detailButtonHolder.GetComponentInChildren<CUI_Button>();

        buyButton.onPressedEvent += new CUI_Button.OnPressed(BuyButton_onPressedEvent);
        detailButton.onPressedEvent += new CUI_Button.OnPressed(DetailButton_onPressedEvent);
    }

    private void DetailButton_onPressedEvent()
    {
        // The data is read at press time, so replacing the holder's asset changes what later
        // presses report.
        onDetailButtonPressEvent(dataHolder.itemDataScriptableObject);
    }

    private void BuyButton_onPressedEvent()
    {
        onBuyButtonPressEvent(dataHolder.itemDataScriptableObject);
    }
}

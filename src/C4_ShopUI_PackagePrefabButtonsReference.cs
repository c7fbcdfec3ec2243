/*
 * Turns presses of a package prefab's buy and detail buttons into typed events. Each event carries
 * the asset that dataHolder holds at press time. The class also exposes the prefab's name, price
 * and song-name renderers for the page manager to fill. Start takes the first CUI_Button under the
 * buy and detail holders. detailButtonBackHolder gets no handler here and is used only for its
 * collider.
 */
using UnityEngine;

public class C4_ShopUI_PackagePrefabButtonsReference : MonoBehaviour 
{
    [HideInInspector]public C4_ShopUI_PackageDataHolder dataHolder;

    public Transform buyButtonHolder;
    public Transform detailButtonHolder;
    public Transform detailButtonBackHolder;

    public TextMesh priceString;
    public TextMesh nameTextMesh;
    public SpriteRenderer nameSprite;
    /// <summary>
    /// Indexed by song position; the page manager writes one name sprite per package song.
    /// </summary>
    public SpriteRenderer[] songNames;

    public delegate void OnPackageButtonPressEvent(C4_ShopUI_PackageDataScriptableObject packageData);
    public event OnPackageButtonPressEvent onBuyButtonPressEvent;
    public event OnPackageButtonPressEvent onDetailButtonPressEvent;

	// Use this for initialization
	void Start () 
    {
        CUI_Button buyButton = buyButtonHolder.GetComponentInChildren<CUI_Button>();
        CUI_Button detailButton = detailButtonHolder.GetComponentInChildren<CUI_Button>();
        buyButton.onPressedEvent += BuyButton_onPressedEvent;
        detailButton.onPressedEvent += DetailButton_onPressedEvent;
	}

    private void DetailButton_onPressedEvent()
    {
        onDetailButtonPressEvent(dataHolder.packageDataScriptableObject);
    }

    private void BuyButton_onPressedEvent()
    {
        onBuyButtonPressEvent(dataHolder.packageDataScriptableObject);
    }

}

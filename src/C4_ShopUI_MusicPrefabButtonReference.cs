/*
 * Turns a press of the music prefab's buy button into onBuyButtonPressEvent. The event carries the
 * data asset that dataHolder holds at press time, and the page manager assigns that holder.
 */
using UnityEngine;

public class C4_ShopUI_MusicPrefabButtonReference : MonoBehaviour 
{
    [HideInInspector]public C4_ShopUI_MusicDataHolder dataHolder;

    public Transform buyButtonHolder;

    public delegate void OnMusicButtonPressEvent(C4_ShopUI_MusicDataScriptableObject musicData);
    public event OnMusicButtonPressEvent onBuyButtonPressEvent;

	// Use this for initialization
	void Start () 
    {
        // Takes the first CUI_Button found under buyButtonHolder, once, when Start runs.
        CUI_Button buyButton = buyButtonHolder.GetComponentInChildren<CUI_Button>();
        buyButton.onPressedEvent += BuyButton_onPressedEvent;
	}

    private void BuyButton_onPressedEvent()
    {
        onBuyButtonPressEvent(dataHolder.musicDataScriptableObject);
    }
}

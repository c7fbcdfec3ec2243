/*
 * Shows one purchasable bit package. The bit count comes from the SKU, and the price and currency
 * are looked up from the shop manager. The price fields are hidden when the SKU is empty or has no
 * details.
 */
using UnityEngine;

public class CShop_Bit_Column : MonoBehaviour {
	public CNumberView bit;
	public CNumberView price;
	public CUI_Button buy_btn;
	public TextMesh currency;
	
	string sku = string.Empty;
	public void set( string sku, CUI_Button.OnPressed pressed )
	{
		this.sku = sku;
		bit.number = CShopMgr.SkuToBitCount(sku).ToString();
		setPrice();
		// The handler is added with +=, so each call to set adds another handler to the button.
		buy_btn.onPressedEvent += pressed;
	}
	
	public void setPrice()
	{
		if( string.IsNullOrEmpty( sku ) )
		{
			currency.gameObject.SetActive( false );
			price.gameObject.SetActive( false );
		}
		else
		{
			currency.gameObject.SetActive( true );
			price.gameObject.SetActive( true );
			
			CShopMgr.SKUItem skuItem = CGlobalMgr.ShopMgr.GetSKUDetailBySKU( sku );
			if( skuItem != null )
			{
				price.number = skuItem.price.ToString();
				currency.text = skuItem.currency;
			}
			else
			{
				currency.gameObject.SetActive( false );
				price.gameObject.SetActive( false );
				
			}
		}
	}
}

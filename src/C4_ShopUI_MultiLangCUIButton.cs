/*
 * On each language change from the shared manager, gives the CUI_Button on this object the up and
 * down sprites of the first entry matching the current language. It logs an error if none matches.
 */
using UnityEngine;
using System;

public class C4_ShopUI_MultiLangCUIButton : MonoBehaviour {
	
	private CUI_Button _CUI_Button;

	public MultiLangCUIButtonData[] buttonSpriteSet;

	// Use this for initialization
	void Start () {
		_CUI_Button = GetComponent<CUI_Button>();
		CSingleton<C4_ShopUI_MultiLangManager>.Instance.onChangeLang += setSpriteToNewLang;
	}

	void setSpriteToNewLang() {
		C4_ShopUI_MultiLangManager.Language newLang
			= CSingleton<C4_ShopUI_MultiLangManager>.Instance.LanguageOption;
		foreach (MultiLangCUIButtonData data in buttonSpriteSet) {
			if (data.lang == newLang) {
				// Returning on the first match means later entries for the same language are
				// ignored.
				_CUI_Button.setSprite(data.upSprite, data.downSprite);
				return;
			}
		}
		// not found!
		Debug.LogError("New lang sprite data not found!!!");
	}

	[Serializable]
	public class MultiLangCUIButtonData {

		[SerializeField]
		public C4_ShopUI_MultiLangManager.Language lang;

		[SerializeField]
		public Sprite upSprite;

		[SerializeField]
		public Sprite downSprite;
	}
}

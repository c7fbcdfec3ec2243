/*
 * Sets this object's sprite to the entry matching the current shop language. It subscribes in
 * Awake and also applies once in Start. The first matching entry wins, and a language with no
 * entry only logs an error.
 */
using UnityEngine;
using System;

public class C4_ShopUI_MultiLangSprite : MonoBehaviour {

	SpriteRenderer spriteRenderer;
	public MultiLangSpriteData[] spriteSet;

	// Use this for initialization
	void Awake () {
		spriteRenderer = GetComponent<SpriteRenderer>();

		CSingleton<C4_ShopUI_MultiLangManager>.Instance.onChangeLang += setSpriteToNewLang;
	}

	void Start() {
		setSpriteToNewLang();
	}

	
	void setSpriteToNewLang() {
		C4_ShopUI_MultiLangManager.Language newLang
			= CSingleton<C4_ShopUI_MultiLangManager>.Instance.LanguageOption;
		foreach (MultiLangSpriteData data in spriteSet) {
			if (data.lang == newLang) {
				spriteRenderer.sprite = data.sprite;
				return;
			}
		}
		// not found!
		Debug.LogError(name + ": New lang button sprite not found!!!");
	}

	[Serializable]
	public class MultiLangSpriteData {

		public C4_ShopUI_MultiLangManager.Language lang;

		public Sprite sprite;
	}
}

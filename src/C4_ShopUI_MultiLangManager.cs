/*
 * Holds the shop language. Update copies the public LanguageOption into the private value each
 * frame, raising onChangeLang only when it differs. Start, at the end of the first frame, and
 * Updatelang always raise it.
 */
using System;
using System.Collections;
using UnityEngine;

public class C4_ShopUI_MultiLangManager : CSingleton<C4_ShopUI_MultiLangManager>
{
	public enum Language{Chinese, English, Japanese};

	public event Action onChangeLang;
	
	private Language _language;
	private Language _LanguageOption {
		get{return _language;}
		set{ if (_language != value) { _language = value; onChangeLang(); }}
	}
	
	public Language LanguageOption;

	public void Updatelang() {
		onChangeLang();
	}

	void Update() {
		_LanguageOption = LanguageOption;
	}

	IEnumerator Start() {
		yield return new WaitForEndOfFrame();
		onChangeLang();
	}

}

/*
 * Generic singleton base for a shop page with one row per data asset. CreateAllPrefabs builds one
 * row per frame through createSingleBuyableObject, which must fill holderGameObjectList[row],
 * because the buy button is synced from it right after. It then refreshes the language, marks
 * loading finished and starts a loop that hides off-screen rows. Subclasses pass buy presses
 * through actionToBuyButtonPress to onBuyButtonPressedEvent.
 */
using System;
using System.Collections;
using UnityEngine;

public abstract class C4_ShopUI_BuyableObjectBaseManager<
	ConcreteManagerForSingleton, // the game object script itself, serve as the singleton base class
	ConcreteBuyableScriptableObject // the scripable object that holds the static data to show
>: CSingleton<ConcreteManagerForSingleton>
	where ConcreteManagerForSingleton : CSingleton<ConcreteManagerForSingleton>
	where ConcreteBuyableScriptableObject : C4_ShopUI_BuyableScriptableObject
{

	public ConcreteBuyableScriptableObject[] concreteBuyableScriptableObjectList;
	public GameObject scrollerScript;
	protected GameObject[] holderGameObjectList;

	public bool isAllLoadingFinished {get; protected set;}

	public System.Collections.IEnumerator CreateAllPrefabs() {
		int row = 0;
		// Row objects share their index with the data list, so row i always means
		// concreteBuyableScriptableObjectList[i].
		holderGameObjectList = new GameObject[concreteBuyableScriptableObjectList.Length];
		while (row < (concreteBuyableScriptableObjectList.Length)) {
			createSingleBuyableObject(row);
			updateBuyButtonIfAlreadyPurchased(row);
			yield return null;
			row ++;
		}

		CSingleton<C4_ShopUI_MultiLangManager>.Instance.Updatelang();
		
		isAllLoadingFinished = true;
		StartCoroutine(cullPackageOutsideScreen());
	}

	/// <summary>
	/// Needs CreateAllPrefabs to have filled holderGameObjectList first; it refreshes one row per
	/// frame.
	/// </summary>
	public System.Collections.IEnumerator UpdateAllPrefabs() {
		int row = 0;
		while (row < (concreteBuyableScriptableObjectList.Length)) {
			updateBuyButtonIfAlreadyPurchased(row);
			updateSingleBuyableObject(row);

			yield return null;
			row ++;
		}
	}

	private void updateBuyButtonIfAlreadyPurchased(int row) {
		// Searching inactive children too means rows hidden by culling still get updated.
		holderGameObjectList[row].GetComponentInChildren<C4_ShopUI_BuyButtonManager>(true).AlreadyPurchased
			= concreteBuyableScriptableObjectList[row].alreadyFullyPurchased;
	}

	protected abstract void createSingleBuyableObject(int row);

	public abstract void updateSingleBuyableObject(int row);

	public delegate void OnBuyButtonPressed(
		ConcreteBuyableScriptableObject buyData
	);

	public event OnBuyButtonPressed onBuyButtonPressedEvent;
	protected void actionToBuyButtonPress(
		ConcreteBuyableScriptableObject buyData
	) {
		// the visible part of the package already switch back to normal, delegate the actually actions to specialist
		if (onBuyButtonPressedEvent != null) {
			onBuyButtonPressedEvent(buyData);
		}
	}

	protected IEnumerator cullPackageOutsideScreen() {
		while(true) {
			// Every 0.1 s, each row is shown or hidden by whether its position is on screen; this
			// loop never ends by itself.
			yield return new WaitForSeconds(0.1f);
			for (int i = 0; i < holderGameObjectList.Length; i++)
			{
				if (C4_ShopUI_Utility.isInsideScreen(holderGameObjectList[i].transform.position)) {
					holderGameObjectList[i].SetActive(true);
				} else {
					// for actions to perform on prefab that also has an audio source, turn off the audio source
					C4_ShopUI_AudioPlayersHolder audioPlayerHolder = holderGameObjectList[i].GetComponent<C4_ShopUI_AudioPlayersHolder>();

					// Rows with audio have it turned off before they are deactivated.
					if (audioPlayerHolder) {
						audioPlayerHolder.TurnOffAddAudio();
					} 
					
					holderGameObjectList[i].SetActive(false);
				}
			}
		}
	}

	
	public int getRowFromTargetBuyableObjectUID(string UID)
	{
		for (int i = 0; i < concreteBuyableScriptableObjectList.Length; i ++)
		{
			if (string.Equals(concreteBuyableScriptableObjectList[i].UID, UID))
			{
				return i;
			}
		}
		// An unknown UID throws instead of returning a sentinel, so callers must pass a UID
		// present in the list.
		throw new Exception("target UID not found");
	}
}

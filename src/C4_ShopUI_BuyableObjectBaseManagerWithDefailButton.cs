/*
 * Adds a detail view to the shop page. Opening a row scrolls the page until that row reaches the
 * top, then slides later rows down to make room. Closing slides them back, then restores
 * scrolling, input and page switching. CurrentState stops a second open while one is under way.
 * Subclasses can react through onPushTargetRowToTopFinished and onDetailCollapseFinished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class C4_ShopUI_BuyableObjectBaseManagerWithDefailButton<
	ConcreteManager,
	ConcreteScriptableObject
> : C4_ShopUI_BuyableObjectBaseManager<ConcreteManager, ConcreteScriptableObject>
	where ConcreteManager : C4_ShopUI_BuyableObjectBaseManager<ConcreteManager, ConcreteScriptableObject>
	where ConcreteScriptableObject : C4_ShopUI_BuyableScriptableObject
{
	public enum State{Normal, Detail};
	public State CurrentState {get; protected set;}

	/// <summary>
	/// Returns the row being opened, or -1 if the page is already in Detail.
	/// </summary>
	public virtual int PlayDetailAnimation(string UID) {
		if (CurrentState != State.Normal) {
			Debug.Log("Page is in Detail State, ignore call to playPackageDetailAnimation()");
			return -1;
		}

		CurrentState = State.Detail;

		setCanUserPress(false);


		int targetRow = getRowFromTargetBuyableObjectUID(UID);

		StartCoroutine(pushTargetPackageToTop(targetRow));

		return targetRow;
	}

	protected void actionToDetailBackButtonPress(ConcreteScriptableObject detailData) {
		reversePlayPackageDetailAnimation(detailData);
	}

	protected void actionToDetailButtonPress(ConcreteScriptableObject detailData) {
		PlayDetailAnimation(detailData.UID);
	}

	protected List<BoxCollider2D> 
		allButtonsColliderInPackagePage 
		= new List<BoxCollider2D>();
	/// <summary>
	/// Toggles every collider that subclasses added to the list, plus page switching; the list
	/// starts empty here.
	/// </summary>
	public void setCanUserPress(bool canUserPress) {
		foreach (BoxCollider2D collider in allButtonsColliderInPackagePage) {
			collider.enabled = canUserPress;
		}

		CSingleton<C4_ShopUI_PageSelection>.Instance.SetEnableSwitchPage(canUserPress);
	}

	protected IEnumerator pushTargetPackageToTop(int row) {
		scrollerScript.SetActive(false);
		float pushSpeed = 10f;

		// With pushSpeed 10 at 60 fps, each frame closes about a sixth of the remaining gap. The
		// loop stops within 10 units of row * DEFAULT_ROWHEIGHT, without snapping to it.
		float targetY = row * C4_ShopUI_Utility.DEFAULT_ROWHEIGHT;
		while (Mathf.Abs(transform.position.y - targetY) > (10f)) {
			Vector3 newSuperPos = transform.position;
			newSuperPos.y = Mathf.Lerp(newSuperPos.y, targetY, Time.deltaTime * pushSpeed);
			transform.position = newSuperPos;
			yield return null;
		}

		// push down the lower packages to fit more expanded package
		StartCoroutine(pushDownLowerPackagesToFitExpand(row, pushSpeed));

		// Runs as soon as the push-down starts, not after it ends.
		onPushTargetRowToTopFinished(row, pushSpeed);
	}

	/// <summary>
	/// Base implementation does nothing
	/// </summary>
	/// <param name="row">Row.</param>
	/// <param name="pushSpeed">Push speed.</param>
	protected virtual void onPushTargetRowToTopFinished(int row, float pushSpeed) {

	}

	protected IEnumerator pushDownLowerPackagesToFitExpand(int row, float speed) {
		float process = 0;

		// process only times the animation. Rising by a sixth of the gap per frame at 60 fps, it
		// passes 0.99 after about 26 frames, when rows stop short of their targets.
		while (process < 0.99f) {

			for (int i = row+1; i < holderGameObjectList.Length; i++)
			{
				Vector3 newOffset = holderGameObjectList[i].transform.localPosition;
				// Each later row i heads for the height of index i+1 minus 150, about one row
				// lower.
				newOffset.y = Mathf.Lerp(newOffset.y, C4_ShopUI_Utility.GetWorldHeight(i+1, C4_ShopUI_Utility.DEFAULT_ROWHEIGHT) - 150, Time.deltaTime * speed);
				holderGameObjectList[i].transform.localPosition = newOffset;
			}
			process = Mathf.Lerp(process, 1f, Time.deltaTime * speed);
			yield return null;
		}
	}

	/// <summary>
	/// Closing does not check CurrentState; it only starts sliding rows back.
	/// </summary>
	protected void reversePlayPackageDetailAnimation(ConcreteScriptableObject buyData) {
		int row = getRowFromTargetBuyableObjectUID(buyData.UID);

		float pushSpeed = 10f;
		
		StartCoroutine(pushUpLowerPackagesToFitCollapse(row, pushSpeed));
	}
	
	protected IEnumerator pushUpLowerPackagesToFitCollapse(int row, float speed) {
		float process = 0;
		
		while (process < 0.99f) {
			for (int i = row+1; i < holderGameObjectList.Length; i++)
			{
				Vector3 newOffset = holderGameObjectList[i].transform.localPosition;
				// Each later row i heads back to the height of its own index.
				newOffset.y = Mathf.Lerp(newOffset.y, C4_ShopUI_Utility.GetWorldHeight(i, C4_ShopUI_Utility.DEFAULT_ROWHEIGHT), Time.deltaTime * speed);
				holderGameObjectList[i].transform.localPosition = newOffset;
			}
			
			process = Mathf.Lerp(process, 1f, Time.deltaTime * speed);
			yield return null;
		}

		StartCoroutine(turnBackOnScrollerScript(row, speed));
	}

	protected IEnumerator turnBackOnScrollerScript(int row, float speed) {
		// For the last row, the page also scrolls to (row - 1) row heights and then snaps there
		// exactly.
		if (row == concreteBuyableScriptableObjectList.Length-1) {
			Debug.Log("Last row! push up 1 row to fill more UI space");
			float process = 0;
			while (process < 0.99f) {
				Vector3 newScrollPosition = transform.position;
				newScrollPosition.y = Mathf.Lerp(transform.position.y, C4_ShopUI_Utility.DEFAULT_ROWHEIGHT * (row - 1), Time.deltaTime * speed);
				transform.position = newScrollPosition;
				
				process = Mathf.Lerp(process, 1f, Time.deltaTime * speed);
				yield return null;
			}
			Vector3 newPosition = transform.position;
			newPosition.y = C4_ShopUI_Utility.DEFAULT_ROWHEIGHT * (row - 1);
			transform.position = newPosition;
		}
		// Only here do scrolling, input and Normal state return, so a new detail open is refused
		// until the collapse ends.
		scrollerScript.SetActive(true);

		setCanUserPress(true);

		CurrentState = State.Normal;

		onDetailCollapseFinished(row);
	}

	/// <summary>
	/// Base implementation does nothing
	/// </summary>
	/// <param name="row">Row.</param>
	protected virtual void onDetailCollapseFinished(int row) {

	}
}

/*
 * Cross-fades the shop background using two sprite renderers. SwitchTo copies the shown sprite
 * onto the old renderer, then runs two coroutines side by side. One loads the new sprite by ID
 * asynchronously and fades it in. The other fades the old sprite out and unloads it. A failed load
 * falls back to the default cover, which Start also shows.
 */
using UnityEngine;
using System.Collections;

public class C4_ShopUI_BGCoverManager : CSingleton<C4_ShopUI_BGCoverManager>
{
	public SpriteRenderer currentSpriteRenderer;
	public SpriteRenderer oldSpriteRenderer;

	public float coverFadeSpeed = 1;

	void Start() {
		SwitchBackToDefaultShopCover();
	}

	public void SwitchTo(string BGCoverID) {
		// A switch still under way gives way to this one.
		StopAllCoroutines();

		oldSpriteRenderer.sprite = currentSpriteRenderer.sprite;

		StartCoroutine(loadNewCoverThenFadeIn(BGCoverID));
		StartCoroutine(fadeOutThenUnloadOldCover());
	}

	IEnumerator loadNewCoverThenFadeIn(string BGCoverID) {
		Color startColor = currentSpriteRenderer.color;
		startColor.a = 0; // immediately hide any prev cover that is about to load
		currentSpriteRenderer.color = startColor;

		CLoadPkgMgr.CLoadPkgAsynOp<Sprite> loadClass = new CLoadPkgMgr.CLoadPkgAsynOp<Sprite>();
		yield return StartCoroutine(loadClass.getAsyn(BGCoverID, true));

		if (!loadClass.obj) {
			// The current renderer still holds the previous sprite here, so restarting the switch
			// fades that sprite out again while the default cover loads.
			SwitchBackToDefaultShopCover();
			yield break; // error, return immediately.
		}

		currentSpriteRenderer.sprite = loadClass.obj;

		while (currentSpriteRenderer.color.a < 1f) {
			Color newColor = currentSpriteRenderer.color;
			// The tiny added step carries alpha past 1 so the loop ends instead of creeping toward
			// 1; alpha is then set to exactly 1.
			newColor.a = Mathf.Lerp(newColor.a, 1, Time.deltaTime * coverFadeSpeed) + Time.deltaTime * 0.001f;
			currentSpriteRenderer.color = newColor;
			yield return null;
		}
		Color finalColor = currentSpriteRenderer.color;
		finalColor.a = 1;
		currentSpriteRenderer.color = finalColor;
	}

	IEnumerator fadeOutThenUnloadOldCover() {
		Color startColor = oldSpriteRenderer.color;
		startColor.a = 1;
		oldSpriteRenderer.color = startColor;
		while (oldSpriteRenderer.color.a > 0f) {
			Color newColor = oldSpriteRenderer.color;
			// The subtracted step likewise carries alpha below 0 so the loop ends.
			newColor.a = Mathf.Lerp(newColor.a, 0, Time.deltaTime * coverFadeSpeed) - Time.deltaTime * 0.001f;
			oldSpriteRenderer.color = newColor;
			yield return null;
		}

		Color finalColor = oldSpriteRenderer.color;
		finalColor.a = 0;
		oldSpriteRenderer.color = finalColor;
		// The old sprite is detached before unloading, so nothing still renders it; the cover shown
		// again stays loaded.
		Sprite spriteToUnload = oldSpriteRenderer.sprite;
		oldSpriteRenderer.sprite = null;
		if (spriteToUnload != currentSpriteRenderer.sprite) {
			Resources.UnloadAsset(spriteToUnload);
		}
		spriteToUnload = null;
		yield return null;
		// Waits one frame after detaching the sprite before sweeping unused assets.
		Resources.UnloadUnusedAssets();
	}

	public void SwitchBackToDefaultShopCover() {
		SwitchTo("Shop_Background");
	}
}

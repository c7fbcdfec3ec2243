/*
 * Gives an item sprite a layered outline. Start builds two child copies of the sprite that use
 * singleColorMaterial: a middle copy and a darkened back copy sorted behind it. While the item is
 * visible, Update jitters the middle layer's scale, drives _LerpRatio on the top sprite's shared
 * material, and bobs the item using the shared timer's Time. The visibility callbacks switch this
 * per-frame work on and off.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class Rabi_Item : MonoBehaviour {

	[HideInInspector][SerializeField]
	private Material singleColorMaterial;
	private SpriteRenderer topSpriteRenderer;
	private SpriteRenderer middleSpriteRenderer;
	private SpriteRenderer backSpriteRenderer;

	private Transform topTransform;
	private Transform middleTransform;
	private Transform backTransform;

	private GameObject middleGO;

	private bool shouldUpdate;

	private void Start() {
		topTransform = transform;
		topSpriteRenderer = GetComponent<SpriteRenderer>();

		middleGO = new GameObject("middle");
		middleGO.layer = LayerMask.NameToLayer("BGA");
		middleTransform = middleGO.transform;
		middleTransform.parent = topTransform;
		// An offset of 0.01 on z per layer puts each copy just behind its parent.
		middleTransform.localPosition = new Vector3(0f, 0f, 0.01f);
		middleTransform.localScale = new Vector3(1.1f, 1.1f);
		middleSpriteRenderer = middleGO.AddComponent<SpriteRenderer>();
		middleSpriteRenderer.sprite = topSpriteRenderer.sprite;
		middleSpriteRenderer.sharedMaterial = singleColorMaterial;

		GameObject backGO = new GameObject("back");
		backGO.layer = LayerMask.NameToLayer("BGA");
		backTransform = backGO.transform;
		// Parented to the middle layer, so the scales multiply to about 1.21 of the top sprite,
		// and this layer also follows the middle layer's jitter.
		backTransform.parent = middleTransform;
		backTransform.localPosition = new Vector3(0f, 0f, 0.01f);
		backTransform.localScale = new Vector3(1.1f, 1.1f);
		backSpriteRenderer = backGO.AddComponent<SpriteRenderer>();
		backSpriteRenderer.sprite = topSpriteRenderer.sprite;
		backSpriteRenderer.sharedMaterial = singleColorMaterial;
		// A dark grey tint with full alpha sets the back layer apart from the middle one.
		backSpriteRenderer.color = new Color(0.33f, 0.33f, 0.33f, 1f);
		backSpriteRenderer.sortingOrder = -1;

		// Seeds the flag from the current visibility, because the callbacks below only fire when
		// visibility changes.
		shouldUpdate = topSpriteRenderer.isVisible;
	}

	private void Update() {
		if (!shouldUpdate) {
			return;
		}
		// extendXY ranges over [-0.1, 0.1], so the middle layer's scale varies between 1.0 and
		// 1.2.
		float extendXY = (Random.value - 0.5f) * 0.2f;

		// The jitter freezes while the timer is paused, but the shader value and bob below still
		// follow its Time.
		if (CSingleton<Rabi_BGATimer>.Instance.timeScale != 0) {
			middleTransform.localScale = new Vector3(1.1f, 1.1f) + new Vector3(extendXY, extendXY);
		}

		// sin(Time * 20) is mapped from [-1,1] to [0,1]. Because it is set on sharedMaterial,
		// every renderer using that material gets the same value.
		topSpriteRenderer.sharedMaterial.SetFloat(
			"_LerpRatio",
			Mathf.Sin(CSingleton<Rabi_BGATimer>.Instance.Time * 20f) * 0.5f + 0.5f);
		// Local y bobs by ±0.01, and local x and z are reset to 0 every frame.
		transform.localPosition = new Vector3(0f, Mathf.Sin(CSingleton<Rabi_BGATimer>.Instance.Time * 5f) * 0.01f, 0f);
	}

	private void OnBecameVisible() {
		shouldUpdate = true;
		// middleGO is null if this callback fires before Start has built the layers.
		if (!middleGO) {
			return;
		}

		SpriteRenderer renderer = middleGO.GetComponent<SpriteRenderer>();
		if (renderer) {
			renderer.enabled = true;
		}
	}

	private void OnBecameInvisible() {
		shouldUpdate = false;
	}
}

/*
 * Destroys the item when the player's collider touches it, and keeps the circle collider enabled
 * only while the item is on screen.
 */
using UnityEngine;

public class Rabi_ItemCollision : MonoBehaviour {
	private CircleCollider2D circleCollider2D;

	private void OnTriggerEnter2D(Collider2D col) {
		if (col.GetComponent<Rabi_ERINAControl>()) {
			Destroy(gameObject);
		}
	}

	private void Start() {
		circleCollider2D = GetComponent<CircleCollider2D>();
	}

	private void OnBecameVisible() {
		circleCollider2D.enabled = true;
	}

	private void OnBecameInvisible() {
		circleCollider2D.enabled = false;
	}
}

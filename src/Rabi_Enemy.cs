/*
 * Base behaviour for walking enemies. While alive, an enemy moves along moveDirection by the
 * shared timer's delta, cycles its walk sprites, and reverses on touching a turn-around locator.
 * DeadNow stops the walking, turns the collider off so no more contacts fire, and plays a
 * knock-away arc that deactivates the object once it drops below y = -10.
 */
using UnityEngine;
using System.Collections;

public abstract class Rabi_Enemy : MonoBehaviour {
	public SpriteRenderer spriteRenderer;
	public Sprite[] walkSpriteList;
	public Sprite deadSprite;
	public float moveSpeed = 3f;
	public float walkSpriteAnimationWaitSecPerFrame = 0.1f;

	private Vector3 moveDirection = Vector3.left;
	private bool isAlive = true;

	public void DeadNow() {
		isAlive = false;

		Collider2D col = GetComponent<Collider2D>();
		col.enabled = false;

		StartCoroutine(DeathAnimation());
	}

	IEnumerator DeathAnimation() {
		Vector3 force = Vector3.down * 30f;
		// Launched up at 10 and right at 3 with a downward pull of 30, so the arc peaks after 1/3
		// s, about 1.7 units higher.
		Vector3 velocity = Vector3.up * 10f + Vector3.right * 3f;

		while (transform.position.y > -10) {
			velocity += force * CSingleton<Rabi_BGATimer>.Instance.DeltaTime;
			transform.position += velocity * CSingleton<Rabi_BGATimer>.Instance.DeltaTime;
			yield return null;
		}
		gameObject.SetActive(false);
	}

	private void Start() {
		StartCoroutine(walkSpriteAnimation());
	}

	private IEnumerator walkSpriteAnimation() {
		int spriteIndex = 0;

		while (isAlive) {
			spriteRenderer.sprite = walkSpriteList[spriteIndex];
			yield return new WaitForSeconds(walkSpriteAnimationWaitSecPerFrame);

			// The frame advances only while the shared timer's scale is nonzero, so the walk cycle
			// holds during a pause. The modulo wraps the index, so with 4 sprites index 3 goes
			// back to 0.
			if (CSingleton<Rabi_BGATimer>.Instance.timeScale != 0) {
				spriteIndex++;
			}
			spriteIndex %= walkSpriteList.Length;
		}

		// Reached once isAlive is cleared and the current wait finishes.
		spriteRenderer.sprite = deadSprite;
	}

	private void Update() {
		if (isAlive) {
			transform.Translate(moveDirection * CSingleton<Rabi_BGATimer>.Instance.DeltaTime * moveSpeed);
		}
	}

	private void OnTriggerEnter2D(Collider2D col) {
		if (col.GetComponent<Rabi_EnemyTurnAroundLocator>()) {
			// Negating x switches between left and right, and the sprite flip is toggled to match.
			moveDirection.x *= -1;
			spriteRenderer.flipX = !spriteRenderer.flipX;
		}
	}
}

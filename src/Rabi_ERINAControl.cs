/*
 * Controls the player character as a singleton. Public Start* calls, made from input or triggers,
 * change the animation state, horizontal speed and facing. Each Update applies gravity and
 * velocity and clamps the character back to ground level y = 0. isInAir is set when a jump starts
 * and isFalling once vertical speed turns negative. Landing clears both flags and picks Idle or
 * Run from the horizontal speed. TakeDamage runs a flashing coroutine on the sprite's shared
 * material, and its guard allows only one to run at a time.
 */
using UnityEngine;
using System.Collections;

public class Rabi_ERINAControl : CSingleton<Rabi_ERINAControl>{
	public Animator animator;
	public SpriteRenderer spriteRenderer;
	public Transform weapon;

	private State _state;
	private State _prevState;
	private float currentHorizonVelocity;
	private float currentVerticleVelocity;

	private bool isInAir;
	private bool isFalling;

	private bool isFlashingTakeDamage;

	public enum Direction {
		Left, Right
	}

	public enum State {
		Idle, Run, Jump, Attack0
	}

	public float horizonMaxMoveSpeed = 4f;
	public float jumpMaxHeight = 13;
	public float gravity = 30;

	/// <summary>
	/// Captured in Start so that ChangeDirection can mirror the weapon's offset and scale about x
	/// when facing left.
	/// </summary>
	private Vector3 weaponOriginalPos;
	private Vector3 weaponOriginalScale;
		
	private void Start() {
		weaponOriginalPos = weapon.localPosition;
		weaponOriginalScale = weapon.localScale;

		// sharedMaterial is the material asset itself, so this keyword and the flash values affect
		// every renderer using that material.
		spriteRenderer.sharedMaterial.DisableKeyword("DAMAGE_FLASH_ON");
	}

	private void Update() {
		updateMovement();
	}

	public void StartTakeDamage() {
		TakeDamage();
	}

	public void StartMeleeAttack() {
		// Attacks start only on the ground, not during a jump or fall.
		if (!isInAir && !isFalling) {
			ChangeState(State.Attack0);
		}
	}
		
	public void StartStop() {
		// In the air only horizontal speed is cleared, and the jump or fall animation keeps
		// playing.
		if (!isInAir) {
			ChangeState(State.Idle);
		}
		currentHorizonVelocity = 0;
	}

	public void StartJump() {
		// No grounded check is made, so a call in mid-air resets vertical speed to jumpMaxHeight
		// again.
		ChangeState(State.Jump);
	}

	public void StartRunLeft() {
		// Direction still changes in mid-air, so the character can be steered during a jump.
		if (!isInAir) {
			ChangeState(State.Run);
		}
		ChangeDirection(Direction.Left);
	}

	public void StartRunRight() {
		if (!isInAir) {
			ChangeState(State.Run);
		}
		ChangeDirection(Direction.Right);
	}

	public void TakeDamage() {
		// Further hits are ignored until the running flash coroutine clears the flag.
		if (isFlashingTakeDamage) {
			return;
		}
		StartCoroutine(takeDamage());
	}

	IEnumerator takeDamage() {
		isFlashingTakeDamage = true;
		spriteRenderer.sharedMaterial.EnableKeyword("DAMAGE_FLASH_ON");

		bool flip = false;
		// Alternates the custom colour between (1,1,1) and (2,2,1) every 0.032 s until 1.75 s has
		// added up. The loop tests before adding, so it runs about 55 steps (1.75 / 0.032 ≈ 54.7).
		float maxFlashTime = 1.75f;
		float oneFlashUnitTime = 0.032f;
		float currentFlashTimeSum = 0f;

		while (currentFlashTimeSum < maxFlashTime) {
			Vector3 customColorRGB;
			if (flip) {
				customColorRGB = new Vector3(1f, 1f, 1f);
			}
			else {
				customColorRGB = new Vector3(2f, 2f, 1f);
			}
			spriteRenderer.sharedMaterial.SetVector("_ColorCustomRGB", customColorRGB);
			flip = !flip;
			currentFlashTimeSum += oneFlashUnitTime;
			yield return new WaitForSeconds(oneFlashUnitTime);
		}

		isFlashingTakeDamage = false;
		spriteRenderer.sharedMaterial.DisableKeyword("DAMAGE_FLASH_ON");
	}

	private void updateMovement() {
		// Fall plays once, on the first frame that vertical speed is negative during a jump.
		if (currentVerticleVelocity < 0 && _state == State.Jump && !isFalling) {
			animator.Play("Fall");
			isFalling = true;
		}

		// Speed is updated before position. Taking jumpMaxHeight 13 as the starting upward speed
		// and gravity 30, the peak comes after about 0.43 s, roughly 13² / (2·30) ≈ 2.8 units up.
		currentVerticleVelocity -= gravity * Time.deltaTime;
		transform.position += new Vector3(currentHorizonVelocity * Time.deltaTime, currentVerticleVelocity * Time.deltaTime);
		// Gravity keeps running while grounded, so each frame vertical speed dips below zero and
		// is clamped back here.
		if (transform.position.y < 0) {
			// State changes only on landing from a fall, so walking on the ground does not restart
			// Run every frame.
			if (isInAir && isFalling) {
				if (currentHorizonVelocity == 0) {
					ChangeState(State.Idle);
				}
				else {
					ChangeState(State.Run);
				}
			}
			isInAir = false;
			isFalling = false;
			transform.position = new Vector3(transform.position.x, 0, transform.position.z);
			currentVerticleVelocity = 0f;
		}
	}

	public void ChangeDirection(Direction direction) {
		switch (direction) {
			case Direction.Right:
				currentHorizonVelocity = horizonMaxMoveSpeed;
				// Facing right sets flipX true, and facing left leaves the sprite unflipped.
				spriteRenderer.flipX = true;
				weapon.localPosition = weaponOriginalPos;
				weapon.localScale = weaponOriginalScale;
				break;

			case Direction.Left:
				currentHorizonVelocity = -horizonMaxMoveSpeed;
				spriteRenderer.flipX = false;
				// Negating local x position and x scale mirrors the weapon across the character's
				// origin.
				weapon.localPosition = new Vector3(-weaponOriginalPos.x, weaponOriginalPos.y, weaponOriginalPos.z);
				weapon.localScale = new Vector3(-weaponOriginalScale.x, weaponOriginalScale.y, weaponOriginalScale.z);
				break;

			default:
				break;
		}
	}

	public void ChangeState(State state) {
		_prevState = _state;
		_state = state;

		switch (state) {
			case State.Idle:
				animator.Play("Idle");
				break;

			case State.Run:
				animator.Play("Run");
				break;

			case State.Jump:
				animator.Play("Jump");
				isInAir = true;
				// jumpMaxHeight is used as the starting upward speed, not as a height.
				currentVerticleVelocity = jumpMaxHeight;
				break;

			case State.Attack0:
				// The attack is fired as an animator trigger instead of Play, so what happens
				// after it depends on the animator's transitions.
				Attack0();
				break;

			default:
				break;
		}
	}

	private void Attack0() {
		animator.SetTrigger("Attack");
	}
}

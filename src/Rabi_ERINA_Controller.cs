/*
 * Feeds keyboard and trigger events into the player control. After a 2 s wait it starts running
 * right. D, A, Space, S and P then run right, run left, jump, stop and attack. Touching a jump
 * marker makes the player jump, and touching an enemy triggers an attack and kills that enemy.
 */
using UnityEngine;
using System.Collections;

public class Rabi_ERINA_Controller : MonoBehaviour {
	private Rabi_ERINAControl erina;

	private IEnumerator Start() {
		// Assigned before the wait, so Update can use it from the first frame.
		erina = GetComponent<Rabi_ERINAControl>();
		yield return new WaitForSeconds(2f);
		erina.StartRunRight();
	}

	private void Update() {
		updateControlInput();
	}

	private void updateControlInput() {
		// The else-if chain handles only the first matching key in a frame.
		if (Input.GetKeyDown(KeyCode.D)) {
			erina.StartRunRight();
		}
		else if (Input.GetKeyDown(KeyCode.A)) {
			erina.StartRunLeft();
		}
		else if (Input.GetKeyDown(KeyCode.Space)) {
			erina.StartJump();
		}
		else if (Input.GetKeyDown(KeyCode.S)) {
			erina.StartStop();
		}
		else if (Input.GetKeyDown(KeyCode.P)) {
			erina.StartMeleeAttack();
		}
	}

	private void OnTriggerEnter2D(Collider2D col) {
		if (col.GetComponent<Rabi_JumpLocation>()) {
			erina.StartJump();
		}

		Rabi_Enemy enemy = col.GetComponent<Rabi_Enemy>();
		if (enemy) {
			erina.StartMeleeAttack();
			enemy.DeadNow();
		}
	}
}

/*
 * Moves a bullet along x each frame by the shared timer's delta, sends it back to the bullet pool
 * once its lifetime runs out, and turns its animator off while that timer's time scale is zero.
 */
using UnityEngine;
using System.Collections;

public class Rabi_Bullet : MonoBehaviour {
	public float speed;
	public float lifeTime;
	public bool flipX;

	private float lifeTimeRemain;
	private Animator animator;

	IEnumerator autoDestroy() {
		yield return new WaitForSeconds(lifeTime);
		CSingleton<Rabi_BullletPool>.Instance.PoolDestroy(gameObject);
	}

	private void Update() {
		float flipModifer = flipX ? -1 : 1;
		// flipX turns the travel direction negative. With speed 5 and a delta of 0.02 the bullet
		// moves -0.1 on x when flipped and +0.1 otherwise.
		transform.Translate(new Vector3(flipModifer * speed * CSingleton<Rabi_BGATimer>.Instance.DeltaTime, 0, 0));
		lifeTimeRemain -= CSingleton<Rabi_BGATimer>.Instance.DeltaTime;
		if (lifeTimeRemain < 0) {
			CSingleton<Rabi_BullletPool>.Instance.PoolDestroy(gameObject);
		}

		if (CSingleton<Rabi_BGATimer>.Instance.timeScale == 0) {
			animator.enabled = false;
		}
		else {
			animator.enabled = true;
		}
	}

	private void OnEnable() {
		// The lifetime is reset on each enable because the pool reactivates old instances instead
		// of creating new ones.
		lifeTimeRemain = lifeTime;
		animator = GetComponent<Animator>();
	}
}

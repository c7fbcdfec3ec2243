using UnityEngine;

/// <summary>
/// The ribbon floats beside the character on the side it faces and fires pooled bullets that way.
/// </summary>
public class Rabi_RIBBONControl : CSingleton<Rabi_RIBBONControl> {
	public GameObject bullet;
	public Vector3 offset = new Vector3(-1f, 1.5f, 0f);
	public float followSpeed = 5f;

	private void Update() {
		Rabi_ERINAControl erina = CSingleton<Rabi_ERINAControl>.Instance;
		// Facing right means flipX true, so the ribbon stays behind the character's back.
		float side = erina.spriteRenderer.flipX ? 1 : -1;
		Vector3 target = erina.transform.position + new Vector3(side * offset.x, offset.y, offset.z);
		transform.position = Vector3.Lerp(transform.position, target, followSpeed * CSingleton<Rabi_BGATimer>.Instance.DeltaTime);
	}

	public void ShootOnce() {
		GameObject b = CSingleton<Rabi_BullletPool>.Instance.PoolInstantiate(bullet, transform.position, Quaternion.identity);
		b.GetComponent<Rabi_Bullet>().flipX = !CSingleton<Rabi_ERINAControl>.Instance.spriteRenderer.flipX;
	}
}

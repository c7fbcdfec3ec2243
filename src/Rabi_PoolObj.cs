/*
 * Tags a poolable object with the PrefabID that selects its queue in the bullet pool. Instantiated
 * copies carry their prefab's ID.
 */
using UnityEngine;

public class Rabi_PoolObj : MonoBehaviour {
	public string PrefabID;
}

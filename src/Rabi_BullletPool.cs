/*
 * Keeps one queue of inactive objects for each PrefabID, read from the Rabi_PoolObj component.
 * PoolInstantiate takes an object from the queue for that ID, making a copy under the main
 * controller when the queue is empty, then places and activates it. PoolDestroy deactivates an
 * instance and puts it back on its queue. PreSpawnObject fills a queue in advance by taking count
 * objects and then returning all of them.
 */
using UnityEngine;
using System.Collections.Generic;

public class Rabi_BullletPool : CSingleton<Rabi_BullletPool> {
	public bool debugLog;

	/// <summary>
	/// Created lazily by checkifPoolOfIDExist, so it stays null until the first PoolInstantiate.
	/// </summary>
	private Dictionary<string, Queue<Rabi_PoolObj>> allPools = null;
	private List<GameObject> pool = null;

	public void PreSpawnObject(GameObject prefabSource, int count = 1) {
		// All instances are taken before any is returned, so count 3 makes three separate copies.
		// Returning each one straight away would let the queue hand back the same object every
		// time.
		GameObject[] g = new GameObject[count];
		for (int i = 0; i < count; i++) {
			g[i] = PoolInstantiate(prefabSource, Vector3.zero, Quaternion.identity);
		}
		for (int i = 0; i < g.Length; i++) {
			PoolDestroy(g[i]);
		}
	}

	public GameObject PoolInstantiate(GameObject prefabSource, Vector3 pos, Quaternion rot) {
		GameObject obj = prefabSource;
		Rabi_PoolObj p = obj.GetComponent<Rabi_PoolObj>();
		if (!p) {
			Debug.LogError("Not a poolable objject");
			throw new System.Exception("Not a poolable object");
		}

		string id = p.PrefabID;
		checkifPoolOfIDExist(id);

		// An empty queue gets one fresh copy, so the Dequeue below always has something to take.
		if (allPools[id].Count == 0) {
			allPools[id].Enqueue(SpawnCopy(obj, 1).GetComponent<Rabi_PoolObj>());
		}

		GameObject g = allPools[id].Dequeue().gameObject;
		g.transform.position = pos;
		g.transform.rotation = rot;
		g.SetActive(true);

		return g;
	}

	public void PoolDestroy(GameObject instance) {
		GameObject obj = instance;
		Rabi_PoolObj p = obj.GetComponent<Rabi_PoolObj>();
		if (!p) {
			Debug.LogError("Not a poolable objject");
			throw new System.Exception("Not a poolable object");
		}

		string id = p.PrefabID;

		obj.SetActive(false);
		// Requires a queue for id to exist already, and only PoolInstantiate creates one.
		allPools[id].Enqueue(p);
	}

	private GameObject SpawnCopy(GameObject obj, int number = 1) {
		if (debugLog) {
			Debug.Log("Instantiate " + obj);
		}

		GameObject g = Instantiate(obj);
		g.transform.parent = CSingleton<ZENMELIN_RabiBGAMainController>.Instance.transform;

		return g;
	}

	private void checkifPoolOfIDExist(string prefabID) {
		if (allPools == null) {
			allPools = new Dictionary<string, Queue<Rabi_PoolObj>>();
		}
		if (!allPools.ContainsKey(prefabID)) {
			allPools.Add(prefabID, new Queue<Rabi_PoolObj>());
		}
	}
}

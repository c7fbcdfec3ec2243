/*
 * At Start, tries one spawn point every 8 columns along the generated ground. A random enemy
 * prefab is placed at height 1 only where the five columns centred on that point are all ground.
 * Enemies are grouped under a root parented to the main controller.
 */
using UnityEngine;

public class Rabi_EnemySpawner : MonoBehaviour {
	public Rabi_GroundSpawner groundSpawner;
	public GameObject[] possibleEnemyList;
	private GameObject allEnemyRoot;

	private void Start() {
		allEnemyRoot = new GameObject("All enemy root");
		allEnemyRoot.transform.parent = CSingleton<ZENMELIN_RabiBGAMainController>.Instance.transform;

		// Starting at 1 and stopping one short keeps the ±2 lookups in isSpawnLocation inside the
		// array. With roadLength 300, i runs from 1 to 35, giving x from 8 to 280.
		for (int i = 1; i < groundSpawner.isGrounds.Length / 8 - 1; i++) {
			Vector3 positionToSpawn = new Vector3(i * 8, 1);
			
			if (isSpawnLocation(positionToSpawn)) {
				GameObject enemy = Instantiate(getRandomEnemy(), positionToSpawn, Quaternion.identity) as GameObject;
				enemy.transform.parent = allEnemyRoot.transform;
			}
		}
	}

	private GameObject getRandomEnemy() {
		int index = Random.Range(0, possibleEnemyList.Length);
		return possibleEnemyList[index];
	}

	private bool isSpawnLocation(Vector3 positionToSpawn) {
		//avoid near edge
		return 
			groundSpawner.isPositionXGround((int)positionToSpawn.x - 2) &&
			groundSpawner.isPositionXGround((int)positionToSpawn.x - 1) &&
			groundSpawner.isPositionXGround((int)positionToSpawn.x) &&
			groundSpawner.isPositionXGround((int)positionToSpawn.x + 1) &&
			groundSpawner.isPositionXGround((int)positionToSpawn.x + 2);
	}
}

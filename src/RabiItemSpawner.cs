/*
 * On Start, puts one randomly chosen prefab at y = 1 on each sixth x position the ground spawner
 * reports as ground. It parents every spawned item under a new root attached to the main
 * controller.
 */
using UnityEngine;

public class RabiItemSpawner : MonoBehaviour
{
    public Rabi_GroundSpawner groundSpawner;
    public GameObject[] possibleItemsToSpawn;

    private GameObject allItemsRoot;

    private void Start()
    {
        allItemsRoot = new GameObject("All items root");
        allItemsRoot.transform.parent = CSingleton<ZENMELIN_RabiBGAMainController>.Instance.transform;

        // Runs isGrounds.Length / 6 times; a length of 20 gives i = 0..2, so x = 0, 6 and 12.
        for (int i = 0; i < groundSpawner.isGrounds.Length / 6; i++)
        {
            var pos = new Vector3(i * 6, 1);
            if (groundSpawner.isPositionXGround((int)pos.x))
            {
                var go = Instantiate(getRandomItem(), pos, Quaternion.identity) as GameObject;
                go.transform.parent = allItemsRoot.transform;
            }
        }
    }

    private GameObject getRandomItem()
    {
        int index = Random.Range(0, possibleItemsToSpawn.Length);
        return possibleItemsToSpawn[index];
    }
}

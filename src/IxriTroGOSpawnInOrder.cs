/*
 * Keeps a fixed pool of prefab instances. Each SpawnPrefab call activates the next instance at the
 * next spawn transform, and the two arrays cycle independently. Awake can replace spawnPositions
 * with every Transform under this object. It then instantiates cachSize inactive copies under a
 * new root object at the world origin. Pool entries are reused round-robin, so the oldest is taken
 * back even if still active.
 */
using UnityEngine;


public class IxriTroGOSpawnInOrder : MonoBehaviour 
{
    //the gameObject to spawn, should be a prefab
    public GameObject prefabToSpawn;
    public Transform[] spawnPositions;

    public bool useAllChildTransformAsSpawnPoint;

    //get order while spawning
    public enum spawnOrder
    {
        OneAfterAnother,
        RandomNonRepeat,
        TrueRandom,
    }

    //how large the Pool is
    [Range(2, 256)]
    public int cachSize = 10;
    GameObject[] objectPool;
    private int objectPoolID = 0;
    private int spawnPositionID = 0;

    void Awake()
    {
        if (spawnPositions == null)
        {
            Debug.LogWarning("spawnPositions is not set!");
        }

        if (useAllChildTransformAsSpawnPoint)
        {
            if (GetComponentsInChildren<Transform>() != null)
            {
                // GetComponentsInChildren includes this object's own Transform, so the spawner
                // itself becomes the first spawn point.
                spawnPositions = GetComponentsInChildren<Transform>();
            }
        }


        objectPool = new GameObject[cachSize];

        GameObject poolRoot = new GameObject();
        poolRoot.name = "ObjectPoolRoot";
        poolRoot.transform.position = Vector3.zero;
        poolRoot.transform.rotation = Quaternion.identity;

        for (int i = 0; i < objectPool.Length; i++)
        {
            objectPool[i] = GameObject.Instantiate(prefabToSpawn);

            objectPool[i].SetActive(false);
            objectPool[i].transform.parent = poolRoot.transform;
        }
    }

    public void SpawnPrefab()
    {
        if (prefabToSpawn != null)
        {
            GameObject obj = objectPool[objectPoolID];
            obj.transform.position = spawnPositions[spawnPositionID].position;
            obj.transform.rotation = spawnPositions[spawnPositionID].rotation;
            // The sprite is re-enabled because Missile.recycle hides it before deactivating the
            // object.
            obj.GetComponent<SpriteRenderer>().enabled = true;

            obj.SetActive(true);

            obj.GetComponentInChildren<ParticleSystem>().Play();

            // The indices advance separately. With a pool of 10 and 3 points, the 4th spawn reuses
            // point 0 and the 11th reuses pool slot 0.
            spawnPositionID++;
            objectPoolID++;

            //cycle spawner
            if (spawnPositionID >= spawnPositions.Length)
            {
                spawnPositionID = 0;
            }

            //cycle pool
            if (objectPoolID >= objectPool.Length)
            {
                objectPoolID = 0;
            }

        }
        else
        {
            Debug.LogWarning("prefabToSpawn is null!");
        }
    }
}

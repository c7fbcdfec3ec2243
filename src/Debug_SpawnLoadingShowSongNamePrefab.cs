/*
 * Test buttons that call StartExpand, then StartCollapse, on the assigned object's
 * C4_LoadingSongNameController; expand should be pressed first, since it sets the sprite and the
 * name-length value.
 */
using UnityEngine;

public class Debug_SpawnLoadingShowSongNamePrefab : MonoBehaviour {
    public GameObject spawnedPrefab;

    void OnGUI() {
        if (GUI.Button(new Rect(100, 200, 100, 50), "First Expand")) {
            spawnedPrefab.GetComponent<C4_LoadingSongNameController>().StartExpand();
        }

        if (GUI.Button(new Rect(100, 300, 100, 50), "Then Collapse")) {
            spawnedPrefab.GetComponent<C4_LoadingSongNameController>().StartCollapse();
        }
    }
}

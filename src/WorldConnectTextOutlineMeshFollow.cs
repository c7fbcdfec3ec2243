using UnityEngine;

/// <summary>
/// Copies each even child's local transform onto the odd child after it, so outline meshes track
/// their text.
/// </summary>
public class WorldConnectTextOutlineMeshFollow : MonoBehaviour
{
    struct Pair
    {
        public Transform parentTransform;
        public Transform childTransform;
    }

    Pair[] allTextPairs;

    private void OnEnable()
    {
        // The pairs are rebuilt each time the object is enabled, so children added later only join
        // on the next enable.
        int allGO = transform.childCount;
        int numGO = allGO / 2;

        allTextPairs = new Pair[numGO];

        for(int no = 0; no < allTextPairs.Length; no++)
        {
            
            Pair pair = new Pair();
            pair.parentTransform = transform.GetChild(no * 2);
            pair.childTransform = transform.GetChild(no * 2 + 1);

            allTextPairs[no] = pair;
        }

    }

    void Update()
    {
        for(int no = 0; no< allTextPairs.Length; no++)
        {
            Transform child = allTextPairs[no].childTransform;
            Transform parent = allTextPairs[no].parentTransform;

            // This copies local values only, so both children must share the same parent for the
            // result to match.
            child.localPosition = parent.localPosition;
            child.localRotation = parent.localRotation;
            child.localScale = parent.localScale;
        }
    }
}

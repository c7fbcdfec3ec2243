/*
 * Pairs children by index, with each even child leading the next odd one. Every frame it copies
 * the leader's local position, rotation and scale onto the follower. Pairs are rebuilt only on
 * enable, so children added or reordered afterwards are ignored until it is re-enabled. With an
 * odd child count, the last child is left out.
 */
using UnityEngine;

public class WorldConnectTextOutlineMeshFollow : MonoBehaviour
{
    struct Pair
    {
        public Transform leaderTransform;
        public Transform followerTransform;
    }

    Pair[] allTextPairs;

    private void OnEnable()
    {
        int childCount = transform.childCount;
        int pairCount = childCount / 2;

        allTextPairs = new Pair[pairCount];

        for(int no = 0; no < allTextPairs.Length; no++)
        {
            
            Pair pair = new Pair();
            pair.leaderTransform = transform.GetChild(no * 2);
            pair.followerTransform = transform.GetChild(no * 2 + 1);

            allTextPairs[no] = pair;
        }

    }

    void Update()
    {
        for(int no = 0; no< allTextPairs.Length; no++)
        {
            Transform follower = allTextPairs[no].followerTransform;
            Transform leader = allTextPairs[no].leaderTransform;

            follower.localPosition = leader.localPosition;
            follower.localRotation = leader.localRotation;
            follower.localScale = leader.localScale;
        }
    }
}

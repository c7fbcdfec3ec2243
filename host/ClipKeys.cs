using UnityEngine;

// What a clip's keyframes do once the object's Animation plays it (clips are engine assets and the
// stand-in animates nothing): the parts it shows appear and the numbers it rolls reach their end.
public class ClipKeys : MonoBehaviour
{
	public string[] clips;
	public GameObject[] shows = new GameObject[0];
	public CNumberViewRoll[] rolls = new CNumberViewRoll[0];

	void Update()
	{
		if (!System.Array.Exists(clips, c => GetComponent<Animation>()[c].enabled)) return;
		foreach (var go in shows) go.SetActive(true);
		foreach (var roll in rolls) roll.t = 1f;
		enabled = false;
	}
}

using UnityEngine;

// What a clip's keyframes do once the object's Animation plays it (clips are engine assets and the
// stand-in animates nothing): the parts it shows appear, the animation events it keys are sent to the
// object in their order, and the numbers it rolls and the bars it moves reach their end.
public class ClipKeys : MonoBehaviour
{
	public string[] clips;
	public GameObject[] shows = new GameObject[0];
	public string[] events = new string[0];
	public CNumberViewRoll[] rolls = new CNumberViewRoll[0];
	public CMPRS_ExpBar[] bars = new CMPRS_ExpBar[0];

	void Update()
	{
		if (!System.Array.Exists(clips, c => GetComponent<Animation>()[c].enabled)) return;
		foreach (var go in shows) go.SetActive(true);
		// The rolls end after the events, as an event may roll a number on (showNewBest: from the old best).
		foreach (var e in events) gameObject.SendMessage(e);
		foreach (var roll in rolls) roll.t = 1f;
		foreach (var bar in bars) bar.faction = 1f;
		enabled = false;
	}
}

/*
 * Deactivates the animator's GameObject as soon as the state carrying this behaviour exits.
 */
using UnityEngine;

public class C4AnimatorExitState_DisableGO : StateMachineBehaviour {

	public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
		animator.gameObject.SetActive (false);
	}
}

/*
 * Destroys the animator's whole GameObject as soon as the state carrying this behaviour exits.
 */
using UnityEngine;

public class C4AnimatorExitState_DestroyGO : StateMachineBehaviour {

	public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
		Destroy(animator.gameObject);
	}
}

using UnityEngine;

/// <summary>
/// Animator state behaviour; leaving the state currently takes no action.
/// </summary>
public class Toggle_off : StateMachineBehaviour {
	public Transform blockRotCanvas;
	public StateMachineLink linkControl;
	


	
	 //OnStateExit is called when a transition ends and the state machine finishes evaluating this state
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		
		

		

	}

	
}

using UnityEngine;

/// <summary>
/// Feeds event codes to a state machine. A code the current state has a transition for moves to
/// the target state (the same state again for a self-transition) and runs its actions; any other
/// code changes nothing.
/// </summary>
public class TALTADORFsmController
{
	private TALTADORStateMachine machine;
	
	public TALTADORFsmController(TALTADORStateMachine machine)
	{
		this.machine = machine;
		
		// Callers read PreviousState.Name before any transition, so it starts as the initial state
		// instead of null.
		PreviousState = machine.CurrentState;
	}
	
	/// <summary>
	/// The state left by the last transition taken.
	/// </summary>
	public TALTADORState PreviousState
	{
		get;
		private set;
	}
	
	public void handle(string code)
	{
		TALTADORState current = machine.CurrentState;
		TALTADORState target = current.getTarget(code);
		
		if (target == null)
			return;
		
		// PreviousState is set before the actions run, so an action (Jump) already sees the state
		// it came from.
		PreviousState = current;
		machine.CurrentState = target;
		
		target.runActions();
	}
}

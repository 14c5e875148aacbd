using UnityEngine;

/// <summary>
/// Holds the current state, starting with the initial one.
/// </summary>
public class TALTADORStateMachine
{
	public TALTADORStateMachine(TALTADORState initialState)
	{
		CurrentState = initialState;
	}
	
	public TALTADORState CurrentState
	{
		get;
		set;
	}
}

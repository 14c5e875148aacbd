using UnityEngine;

/// <summary>
/// Holds the current state, starting with the initial one.
/// </summary>
public class TALTADORStateMachine
{
	private TALTADORState initialState;
	
	public TALTADORStateMachine(TALTADORState initialState)
	{
		this.initialState = initialState;
		CurrentState = initialState;
	}
	
	public TALTADORState InitialState
	{
		get
		{
			return initialState;
		}
	}
	
	public TALTADORState CurrentState
	{
		get;
		set;
	}
}

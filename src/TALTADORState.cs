using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A state: its transitions, keyed by event code, and the actions run, in the order added, each
/// time it is entered.
/// </summary>
public class TALTADORState
{
	private string name;
	
	private Dictionary<string, TALTADORState> transitions = new Dictionary<string, TALTADORState>();
	
	private List<TALTADORCommand> actions = new List<TALTADORCommand>();
	
	public TALTADORState(string name)
	{
		this.name = name;
	}
	
	public string Name
	{
		get
		{
			return name;
		}
	}
	
	/// <summary>
	/// Adding a second transition for the same event code replaces the first.
	/// </summary>
	public void addTransition(TALTADOREvent e, TALTADORState target)
	{
		transitions[e.getCode()] = target;
	}
	
	public void addAction(TALTADORCommand c)
	{
		actions.Add(c);
	}
	
	/// <summary>
	/// The state the event with this code leads to, or null when this state has no such transition.
	/// </summary>
	public TALTADORState getTarget(string code)
	{
		TALTADORState target;
		
		if (code != null && transitions.TryGetValue(code, out target))
			return target;
		
		return null;
	}
	
	public void runActions()
	{
		foreach (TALTADORCommand action in actions)
		{
			action();
		}
	}
}

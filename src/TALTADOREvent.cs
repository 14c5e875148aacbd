using UnityEngine;

/// <summary>
/// A state machine event: a readable name and the code the transitions are matched by.
/// </summary>
public class TALTADOREvent
{
	private string name;
	private string code;
	
	public TALTADOREvent(string name, string code)
	{
		this.name = name;
		this.code = code;
	}
	
	public string getCode()
	{
		return code;
	}
}

using UnityEngine;

/// <summary>
/// An action run when a state is entered.
/// </summary>
public delegate void TALTADORCommand();

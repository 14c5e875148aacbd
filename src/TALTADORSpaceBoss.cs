using UnityEngine;

/// <summary>
/// Marks the space boss; bullets do not destroy it.
/// </summary>
public class TALTADORSpaceBoss : MonoBehaviour
{
}

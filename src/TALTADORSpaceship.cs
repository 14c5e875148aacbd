/*
 * Holds a reference to the player's object; nothing else.
 */
using UnityEngine;

public class TALTADORSpaceship : MonoBehaviour
{
	public GameObject PlayerObject;
}

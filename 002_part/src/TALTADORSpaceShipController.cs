using UnityEngine;

public class TALTADORSpaceShipController : MonoBehaviour
{
	public GameObject CameraPivot;
}

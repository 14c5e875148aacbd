using UnityEngine;

public class TALTADOREnemyWeapon : MonoBehaviour
{
	/// <summary>
	/// The enemy that wields this weapon; set in the scene, may be null.
	/// </summary>
	public TALTADOR3DEnemyController EnemyController;
}

using UnityEngine;

/// <summary>
/// Base of the enemies. The player's weapon calls setHit then OnHit; a stomp on a plain enemy
/// calls setHit alone.
/// </summary>
public class TALTADOREnemy : MonoBehaviour
{
	public void setHit()
	{
		// Only a plain TALTADOREnemy dies at once. Subclasses such as TALTADOR3DEnemyController
		// count their hits in OnHit and play their own death, so they must not be removed here.
		if (GetType() == typeof(TALTADOREnemy))
		{
			Destroy(gameObject);
		}
	}
	
	public virtual void OnHit(Collider other)
	{
	}
}

using UnityEngine;

public class ENKUFO : MonoBehaviour
{
	public enum UFOTypes { Vanish_On_Death, Explode_On_Death };
	
	public UFOTypes UFOType;
	
	public void Die()
	{
		if (UFOType == UFOTypes.Explode_On_Death)
		{
			ParticleSystem explosion = GetComponentInChildren<ParticleSystem>();
			
			// Detached first so the explosion keeps playing after the UFO is gone.
			if (explosion != null)
			{
				explosion.transform.parent = null;
				explosion.Play();
			}
		}
		
		Destroy(gameObject);
	}
}

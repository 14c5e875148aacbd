using UnityEngine;

/// <summary>
/// An extra life: picked up by the hero, it follows the hero until a hit uses it up.
/// </summary>
public class TALTADORCollectableLife : MonoBehaviour
{
	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag != "Player")
			return;
		
		TALTADORCharacterController hero = other.gameObject.GetComponent<TALTADORCharacterController>();
		
		// A hero holds one extra life at a time; a second one stays where it is until the first
		// is used.
		if (hero == null || hero.ExtraLife != null)
			return;
		
		hero.ExtraLife = gameObject;
		transform.parent = hero.transform;
		
		// Off so the same life is not picked up again.
		if (collider != null)
			collider.enabled = false;
	}
	
	/// <summary>
	/// Uses the life up; the hero's ExtraLife then reads null.
	/// </summary>
	public void DestroyLife()
	{
		Destroy(gameObject);
	}
}

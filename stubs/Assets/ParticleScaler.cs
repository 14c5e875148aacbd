// Stand-in for the ParticleScaler asset: the scale that its particle effects are drawn at.
using UnityEngine;

public class ParticleScaler : MonoBehaviour
{
	public float particleScale = 1f;
}

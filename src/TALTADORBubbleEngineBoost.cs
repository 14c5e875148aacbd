/*
 * A pickup that acts on the bubble ship when the ship enters its trigger. An Engine_Boost tool
 * pushes the ship through the player's controller each fixed step for BoostTimeMS milliseconds and
 * enlarges the ship's particle effects, then restores them. An Engine_Fix tool clears the ship's
 * damage on the next fixed step.
 */
using UnityEngine;

public class TALTADORBubbleEngineBoost : MonoBehaviour {

    public float BoostValue = 1.0f;
    public int BoostTimeMS = 200;

    public enum BubbleEngineTools { Engine_Boost ,Engine_Fix};

    public BubbleEngineTools ToolType;
    private bool activateTool = false;
    /// <summary>
    /// Started only for boosts; the boost lasts while its elapsed time stays under BoostTimeMS.
    /// </summary>
    System.Diagnostics.Stopwatch timer = new System.Diagnostics.Stopwatch();
    TALTADORBubbleController bCtrl;
    GameObject BubbleShip;
	// Use this for initialization
	void Start () 
    {
        
	}
    
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "BubbleShip")
        {
            bCtrl = other.gameObject.GetComponent<TALTADORBubbleShip>().PlayerObject.GetComponent<TALTADORBubbleController>();
            if (ToolType == BubbleEngineTools.Engine_Boost)
                timer.Start();

            // Hidden rather than destroyed, so FixedUpdate keeps running until the effect ends. Its
            // trigger is switched off, so the tool acts once.
            this.GetComponentInChildren<SpriteRenderer>().enabled = false;
            this.collider.enabled = false;
            this.BubbleShip = other.gameObject;
            activateTool = true;
            this.GetComponentInChildren<ParticleSystem>().Stop(); 
        }
    }
	
	void FixedUpdate ()
    {
        if (ToolType == BubbleEngineTools.Engine_Boost)
        {
            if (activateTool && bCtrl != null)
            {
                // With the defaults and 60 Hz physics, 200 ms gives about 12 steps of
                // ExtraEngineBoost(1.0).
                if (timer.ElapsedMilliseconds < BoostTimeMS)
                {
                    bCtrl.ExtraEngineBoost(BoostValue);
                    ParticleScaler[] pc = BubbleShip.GetComponent<TALTADORBubbleShip>().GetComponentsInChildren<ParticleScaler>();
                    foreach (ParticleScaler p in pc)
                    {
                        p.particleScale = 3;
                    }
                }
                else
                {
                    // Clearing activateTool ends the effect, so this scale reset runs only once.
                    activateTool = false;     
                    ParticleScaler[] pc = BubbleShip.GetComponent<TALTADORBubbleShip>().GetComponentsInChildren<ParticleScaler>();
                    foreach (ParticleScaler p in pc)
                    {
                        p.particleScale = 1;
                    } 
                }
            }
        }
        else if (ToolType == BubbleEngineTools.Engine_Fix)
        {
            if (activateTool)
            {
                BubbleShip.GetComponent<TALTADORBubbleShip>().ResetShipHealth();
                activateTool = false;
            }
        }
	}
}

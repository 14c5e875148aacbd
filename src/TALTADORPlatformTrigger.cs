/*
 * Plays the iTweenEvent on EventReciever the first time a "Player"-tagged collider enters this
 * trigger; later entries are ignored.
 */
using UnityEngine;

public class TALTADORPlatformTrigger : MonoBehaviour
{
    public GameObject EventReciever;
    private iTweenEvent iEvent;

	// Use this for initialization
	void Start ()
    {
        // EventReciever must have an iTweenEvent, because OnTriggerEnter calls it without a check.
        iEvent = EventReciever.GetComponent<iTweenEvent>();
	}

    private bool eventPlayed = false;
    void OnTriggerEnter(Collider other)
    {
        if (eventPlayed)
        {
            return;
        }

        if (other.tag == "Player")
        {
            iEvent.Play();
            eventPlayed = true;
        }
    }

	// Update is called once per frame
	void Update ()
    {
	}
}

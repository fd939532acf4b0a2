/*
 * Stops a crouched character from standing while any collider overlaps this trigger, and allows
 * standing again when one leaves.
 */
using UnityEngine;

public class tgRoof : MonoBehaviour
{
        public Character Character;
	void OnTriggerEnter(Collider other)
	{
		if (Character.isCrouched)
			Character.canStandup = false;
	}
	void OnTriggerStay(Collider other)
	{
		if (Character.isCrouched)
			Character.canStandup = false;
	}
	void OnTriggerExit(Collider other)
	{
		Character.canStandup = true;
	}
}

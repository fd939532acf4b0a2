/*
 * Keeps the character's grounded flag set while any collider overlaps this trigger, and switches
 * to the on-ground state on entry.
 */
using UnityEngine;

[RequireComponent(typeof(CapsuleCollider))]
public class tgFloor : MonoBehaviour
{
    public Character Character;

    void OnTriggerEnter(Collider other)
    {
        Character.isGrounded = true;

        // Entry re-enters the on-ground state even if it is already active.
        Character.SetState(Character.StOnGround);
    }

    void OnTriggerStay(Collider other)
    {
        Character.isGrounded = true;
    }

    void OnTriggerExit(Collider other)
    {
        Character.isGrounded = false;
    }
}

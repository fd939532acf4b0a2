using UnityEngine;

[CreateAssetMenu(fileName = "StInAir", menuName = "StatePattern/InAir")]
public class InAirState : State
{
    // No ground controls in the air; back to the ground state once the floor trigger sets
    // isGrounded again.
    public override void Run()
    {
        if (Character.isGrounded)
            Character.SetState(Character.StOnGround);
    }

    public override void FixedRun() { }
}

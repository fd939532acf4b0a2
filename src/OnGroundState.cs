/*
 * Drives the character while it is on the ground. Run handles per-frame sprint stamina, cooldown
 * and the sprint bar, jump, crouch toggling and head bob, and hands off to the in-air state once
 * the grounded flag is cleared. FixedRun turns axis input into a capped velocity change on the
 * rigidbody at sprint or walk speed. The two share state through Character fields: FixedRun sets
 * isSprinting and isWalking, which Run reads for stamina drain and head bob. Crouch changes scale,
 * position and walkSpeed together, so each crouch must be undone by a matching stand.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "StOnGround", menuName = "StatePattern/OnGround")]
public class OnGroundState : State
{
    float _duration = 1f;
    float _expiredTime;

    public override void Run()
    {
        //Sprint Logic
        if (Character.enableSprint)
        {
            // isSprinting is set by FixedRun, so stamina only drains while sprint input is
            // actually moving the body.
            if (Character.isSprinting)
            {
                Character.isZoomed = false;
                // Lerp with t = sprintFOVStepTime * deltaTime closes a fraction of the gap each
                // frame; with step 5 at 50 fps, about 10% per frame.
                Character.playerCamera.fieldOfView = Mathf.Lerp(Character.playerCamera.fieldOfView, Character.sprintFOV, Character.sprintFOVStepTime * Time.deltaTime);
                //Sprint Duration
                if (!Character.unlimitedSprint)
                {
                    // Drains one unit per second, so sprintDuration is measured in seconds of
                    // sprinting.
                    Character.sprintRemaining -= 1 * Time.deltaTime;
                    if (Character.sprintRemaining <= 0)
                    {
                        Character.isSprinting = false;
                        // The cooldown flag blocks the sprint check in FixedRun until the cooldown
                        // timer runs out.
                        Character.isSprintCooldown = true;
                    }
                }
            }
            else
            {
                // Refills one unit per second, clamped to 0..sprintDuration; with duration 5,
                // remaining 4.99 and deltaTime 0.02, it ends at 5.
                Character.sprintRemaining = Mathf.Clamp(Character.sprintRemaining += 1 * Time.deltaTime, 0, Character.sprintDuration);
            }
            //Sprint Cooldown
            if (Character.isSprintCooldown)
            {
                Character.sprintCooldown -= 1 * Time.deltaTime;
                if (Character.sprintCooldown <= 0)
                {
                    Character.isSprintCooldown = false;
                }
            }
            else
            {
                // Holding the timer at its reset value outside a cooldown makes every new cooldown
                // start from the full length.
                Character.sprintCooldown = Character.sprintCooldownReset;
            }
            //Sprint Bar
            if (Character.useSprintBar && !Character.unlimitedSprint)
            {
                // The share of stamina left scales the bar on x only; 2.5 of 5 gives half width.
                float sprintRemainingPercent = Character.sprintRemaining / Character.sprintDuration;
                Character.sprintBar.transform.localScale = new Vector3(sprintRemainingPercent, 1f, 1f);
            }
        }

        //Jump
        if (Character.enableJump && Input.GetKeyDown(Character.jumpKey) && Character.isGrounded)
        {
            Jump();
        }

        //Crouch
        if (Character.enableCrouch)
        {
            if (Input.GetKeyDown(Character.crouchKey))
            {
                Crouch();
            }
        }

        //Head Bob
        if (Character.enableHeadBob)
        {
            HeadBob();
        }

		// Jump clears isGrounded, so the hand-off to the in-air state happens in the same frame as
		// the jump.
		if (!Character.isGrounded)
			Character.SetState(Character.StInAir);
	}

    public override void FixedRun()
    {
        //Movement
        Vector3 targetVelocity = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));

        // isWalking only feeds HeadBob in Run.
        if (targetVelocity.x != 0 || targetVelocity.z != 0 && Character.isGrounded)
        {
            Character.isWalking = true;
        }
        else
        {
            Character.isWalking = false;
        }

        //Checks if player is sprinting
        if (Character.enableSprint && Input.GetKey(Character.sprintKey) && Character.sprintRemaining > 0f && !Character.isSprintCooldown && Character.canStandup)
        {
            // TransformDirection turns the input axes into world space relative to the character's
            // facing before scaling by speed.
            targetVelocity = Character.transform.TransformDirection(targetVelocity) * Character.sprintSpeed;

            //Apply a force to the rigidbody in the moving direction
            Vector3 velocity = Character.rb.velocity;
            // Each step asks only for the difference to the target speed, capped per axis; with
            // target x 10, current 2 and cap 5, the change is 5. y is zeroed so gravity and jumps
            // are untouched.
            Vector3 velocityChange = (targetVelocity - velocity);
            velocityChange.x = Mathf.Clamp(velocityChange.x, -Character.maxVelocityChange, Character.maxVelocityChange);
            velocityChange.z = Mathf.Clamp(velocityChange.z, -Character.maxVelocityChange, Character.maxVelocityChange);
            velocityChange.y = 0;

            if (velocityChange.x != 0 || velocityChange.z != 0)
            {
                // At full speed the change is zero, and isSprinting keeps the value it already
                // had.
                Character.isSprinting = true;

                if (Character.isCrouched)
                {
                    // Sprinting stands a crouched character up; canStandup is already true from
                    // the branch condition.
                    Crouch();
                }

                if (Character.hideBarWhenFull && !Character.unlimitedSprint)
                {
                    Character.sprintBarCG.alpha += 5 * Time.deltaTime;
                }
            }

            // VelocityChange ignores mass and applies the change directly.
            Character.rb.AddForce(velocityChange, ForceMode.VelocityChange);
        }
        else
        {
            Character.isSprinting = false;

            // The bar fades out only once stamina is completely full.
            if (Character.hideBarWhenFull && Character.sprintRemaining == Character.sprintDuration)
            {
                Character.sprintBarCG.alpha -= 3 * Time.deltaTime;
            }

            targetVelocity = Character.transform.TransformDirection(targetVelocity) * Character.walkSpeed;

            //Apply a force to the rigidbody in the moving direction
            Vector3 velocity = Character.rb.velocity;
            Vector3 velocityChange = (targetVelocity - velocity);
            velocityChange.x = Mathf.Clamp(velocityChange.x, -Character.maxVelocityChange, Character.maxVelocityChange);
            velocityChange.z = Mathf.Clamp(velocityChange.z, -Character.maxVelocityChange, Character.maxVelocityChange);
            velocityChange.y = 0;

            Character.rb.AddForce(velocityChange, ForceMode.VelocityChange);
        }
    }

    private void Jump()
    {
        // An upward impulse of jumpPower, scaled by the body's mass.
        Character.rb.AddForce(0, Character.jumpPower, 0, ForceMode.Impulse);
        Character.isGrounded = false;

        // Jumping also stands the character up, but only if there is room overhead.
        if (Character.isCrouched && Character.canStandup)
        {
            Crouch();
        }
    }

    /// <summary>
    /// Toggles crouch. If the character is crouched and canStandup is false, neither branch runs
    /// and it stays crouched.
    /// </summary>
    private void Crouch()
    {
        if (Character.isCrouched && Character.canStandup)
        {
            Character.transform.localScale = new Vector3(Character.originalScale.x, Character.originalScale.y, Character.originalScale.z);
            // Raises by the same 1 - crouchHeight offset that crouching lowered, so the two moves
            // cancel.
            Character.transform.position = new Vector3(Character.transform.position.x, Character.transform.position.y + (1f - Character.crouchHeight), Character.transform.position.z);
            // Dividing undoes the multiply from crouching; with speedReduction 0.5, walk 4 becomes
            // 2 and returns to 4.
            Character.walkSpeed /= Character.speedReduction;

            Character.isCrouched = false;
            Character.canStandup = true;
        }
        else if (!Character.isCrouched)
        {
            Character.transform.localScale = new Vector3(Character.originalScale.x, Character.crouchHeight, Character.originalScale.z);
            Character.transform.position = new Vector3(Character.transform.position.x, Character.transform.position.y - (1f - Character.crouchHeight), Character.transform.position.z);
            Character.walkSpeed *= Character.speedReduction;

            Character.isCrouched = true;
        }
    }

    private void HeadBob()
    {
        // The timer advances faster while sprinting and slower while crouched, and the joint
        // follows the sine of the timer on each axis, scaled by bobAmount.
        if (Character.isWalking)
        {
            //Calculates HeadBob speed during sprint
            if (Character.isSprinting)
            {
                // Adding sprintSpeed to bobSpeed makes the bob cycle faster during a sprint.
                Character.timer += Time.deltaTime * (Character.bobSpeed + Character.sprintSpeed);
            }
            //Calculates HeadBob speed during crouched movement
            else if (Character.isCrouched)
            {
                Character.timer += Time.deltaTime * (Character.bobSpeed * Character.speedReduction);
            }
            //Calculates HeadBob speed during walking
            else
            {
                Character.timer += Time.deltaTime * Character.bobSpeed;
            }
            //Applies HeadBob movement
            Character.joint.localPosition = new Vector3(Character.jointOriginalPos.x + Mathf.Sin(Character.timer) * Character.bobAmount.x, Character.jointOriginalPos.y + Mathf.Sin(Character.timer) * Character.bobAmount.y, Character.jointOriginalPos.z + Mathf.Sin(Character.timer) * Character.bobAmount.z);
        }
        else
        {
            //Resets when play stops moving
            Character.timer = 0;
            // Resetting the timer makes the next bob start from a sine of zero, while the joint
            // eases back to its rest position.
            Character.joint.localPosition = new Vector3(Mathf.Lerp(Character.joint.localPosition.x, Character.jointOriginalPos.x, Time.deltaTime * Character.bobSpeed), Mathf.Lerp(Character.joint.localPosition.y, Character.jointOriginalPos.y, Time.deltaTime * Character.bobSpeed), Mathf.Lerp(Character.joint.localPosition.z, Character.jointOriginalPos.z, Time.deltaTime * Character.bobSpeed));
        }
    }
}

/*
 * Drives a Character frame by frame through the shared static Input and Time, checking walking,
 * sprinting with its stamina and cooldown, the sprint bar, jumping, crouching, head bob, and the
 * floor and roof triggers. xUnit builds a new instance for each test, so every test gets a fresh
 * player. The constructor clears input, fixes deltaTime at 0.02, sends Start, then enters the
 * floor, so each test begins on the ground. Keys passed to Frames count as pressed only on the
 * first frame of the batch.
 */
using UnityEngine;
using Xunit;

// Input and Time are static, so no two tests may run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class CharacterTests
{
    readonly Character character = new Character
    {
        StOnGround = ScriptableObject.CreateInstance<OnGroundState>(),
        StInAir = ScriptableObject.CreateInstance<InAirState>(),
        rb = new Rigidbody(),
        playerCamera = new Camera(),
        joint = new Transform(),
        sprintBar = new Transform(),
        sprintBarCG = new CanvasGroup(),
    };
    readonly tgFloor floor;
    readonly tgRoof roof;
    /// <summary>
    /// The one collider handed to every trigger message.
    /// </summary>
    readonly Collider other = new CapsuleCollider();

    public CharacterTests()
    {
        floor = new tgFloor { Character = character };
        roof = new tgRoof { Character = character };
        Input.keysHeld.Clear();
        Input.axes.Clear();
        Time.deltaTime = 0.02f;
        character.SendMessage("Start");
        floor.SendMessage("OnTriggerEnter", other);
    }

    // Runs frames as the engine does, Update then FixedUpdate; keys pressed only in the first.
    void Frames(int count, params KeyCode[] pressed)
    {
        // Cleared at the start as well as after each frame, so a press left over from an earlier
        // call never leaks in.
        Input.keysDown.Clear();
        Input.keysDown.UnionWith(pressed);
        for (int i = 0; i < count; i++)
        {
            character.SendMessage("Update");
            character.SendMessage("FixedUpdate");
            Input.keysDown.Clear();
        }
    }

    /// <summary>
    /// Stays held until a test clears Input.
    /// </summary>
    void HoldSprintForward()
    {
        Input.axes["Vertical"] = 1;
        Input.keysHeld.Add(KeyCode.LeftShift);
    }

    [Fact]
    public void WalkBuildsUpToWalkSpeedAndLeavesVerticalSpeed()
    {
        Input.axes["Vertical"] = 1;
        character.rb.velocity.y = 2;
        // With maxVelocityChange at 1, forward speed rises by at most 1 per frame: 1 after one
        // frame, and 5 (walkSpeed) after ten more. The vertical 2 is left alone.
        Frames(1);
        Assert.Equal(new Vector3(0, 2, 1), character.rb.velocity);
        Frames(10);
        Assert.Equal(new Vector3(0, 2, 5), character.rb.velocity);
        Assert.True(character.isWalking);
    }

    [Fact]
    public void SprintDrainsStaminaThenCoolsDownBeforeSprintingAgain()
    {
        HoldSprintForward();
        character.isZoomed = true;
        Frames(10);
        Assert.True(character.isSprinting);
        Assert.False(character.isZoomed);
        Assert.Equal(7, character.rb.velocity.z);
        Assert.InRange(character.playerCamera.fieldOfView, 75, 80);
        // After ten frames, 4.82 is expected, which is 0.18 below the full 5.
        Assert.Equal(4.82f, character.sprintRemaining, 3);

        Frames(245);
        Assert.True(character.isSprintCooldown);
        Assert.False(character.isSprinting);
        Assert.Equal(5, character.rb.velocity.z);
        Assert.InRange(character.sprintRemaining, 0.01f, 0.2f);

        // Twenty-five frames of 0.02 make 0.5 seconds, the sprintCooldown, after which sprinting
        // resumes.
        Frames(25);
        Assert.False(character.isSprintCooldown);
        Assert.True(character.isSprinting);
    }

    [Fact]
    public void SprintBarShowsStaminaLeftAndFadesInAndOut()
    {
        character.sprintBarCG.alpha = 0;
        HoldSprintForward();
        Frames(125);
        // About 125 frames of sprint use half of the 5 seconds, so the bar's x scale reads 0.5.
        Assert.Equal(0.5f, character.sprintBar.localScale.x, 2);
        Assert.Equal(0.7f, character.sprintBarCG.alpha, 3);

        Input.keysHeld.Clear();
        Frames(100);
        Assert.Equal(0.7f, character.sprintBarCG.alpha, 3);
        // Fifty more frames refill the stamina. With hideBarWhenFull on, the bar is fully faded
        // out.
        Frames(50);
        Assert.Equal(1f, character.sprintBar.localScale.x);
        Assert.Equal(0f, character.sprintBarCG.alpha);
    }

    [Fact]
    public void JumpGoesToTheAirAndTheFloorBringsBackTheGround()
    {
        // A crouch comes first, so the test also checks that jumping leaves the crouch.
        Frames(1, KeyCode.LeftControl);
        Frames(1, KeyCode.Space);
        Assert.Equal(character.jumpPower, character.rb.velocity.y);
        Assert.IsType<InAirState>(character.currentState);
        Assert.False(character.isCrouched);

        floor.SendMessage("OnTriggerStay", other);
        // OnTriggerStay marks the player grounded, and the next frame's InAirState.Run switches
        // back to the ground state.
        Frames(1);
        Assert.IsType<OnGroundState>(character.currentState);

        floor.SendMessage("OnTriggerExit", other);
        Frames(1);
        Assert.IsType<InAirState>(character.currentState);
        // No frame is run here: entering the floor alone is expected to bring back the ground
        // state.
        floor.SendMessage("OnTriggerEnter", other);
        Assert.IsType<OnGroundState>(character.currentState);
    }

    [Fact]
    public void CrouchKeyCrouchesAndStandsBackUp()
    {
        Frames(1, KeyCode.LeftControl);
        Assert.True(character.isCrouched);
        // The y scale is crouchHeight 0.75, the position drops by 0.25, and walkSpeed halves from
        // 5 to 2.5 through speedReduction 0.5.
        Assert.Equal(new Vector3(1, 0.75f, 1), character.transform.localScale);
        Assert.Equal(-0.25f, character.transform.position.y);
        Assert.Equal(2.5f, character.walkSpeed);

        Frames(1, KeyCode.LeftControl);
        Assert.False(character.isCrouched);
        Assert.Equal(new Vector3(1, 1, 1), character.transform.localScale);
        Assert.Equal(0, character.transform.position.y);
        Assert.Equal(5, character.walkSpeed);
    }

    [Fact]
    public void HeadBobSwingsFasterSprintingSlowerCrouchedAndEasesBack()
    {
        float Step()
        {
            float before = character.timer;
            Frames(1);
            return character.timer - before;
        }
        Input.axes["Vertical"] = 1;
        Frames(1);
        // 0.2 is bobSpeed 10 × 0.02.
        Assert.Equal(0.2f, Step(), 4);
        Assert.Equal(Mathf.Sin(character.timer) * 0.05f, character.joint.localPosition.y, 4);

        Input.keysHeld.Add(KeyCode.LeftShift);
        Frames(1);
        // 0.34 is (bobSpeed 10 + sprintSpeed 7) × 0.02.
        Assert.Equal(0.34f, Step(), 4);

        Input.keysHeld.Clear();
        Frames(1, KeyCode.LeftControl);
        // 0.1 is (bobSpeed 10 × speedReduction 0.5) × 0.02.
        Assert.Equal(0.1f, Step(), 4);

        Input.axes.Clear();
        Frames(1);
        float swing = character.joint.localPosition.y;
        Frames(1);
        Assert.Equal(0, character.timer);
        // At rest, the timer returns to 0 and the joint's swing shrinks to 0.8 of its size each
        // frame.
        Assert.Equal(swing * 0.8f, character.joint.localPosition.y, 4);
    }

    [Fact]
    public void JumpInTheAirDoesNothing()
    {
        // Leaving the floor, then one frame, puts the player in the air before space is pressed.
        floor.SendMessage("OnTriggerExit", other);
        Frames(1);
        Frames(1, KeyCode.Space);
        Assert.Equal(0, character.rb.velocity.y);
        Assert.IsType<InAirState>(character.currentState);
    }

    [Fact]
    public void SprintIsRefusedUnderARoofAndStandsUpOnceItIsLeft()
    {
        // The player crouches first, so the roof has someone to keep down.
        Frames(1, KeyCode.LeftControl);
        roof.SendMessage("OnTriggerEnter", other);
        HoldSprintForward();
        Frames(1);
        Assert.False(character.isSprinting);
        Assert.True(character.isCrouched);

        roof.SendMessage("OnTriggerExit", other);
        Frames(1);
        Assert.True(character.isSprinting);
        Assert.False(character.isCrouched);
    }

    [Fact]
    public void RoofBlocksOnlyACrouchedPlayerFromStanding()
    {
        roof.SendMessage("OnTriggerEnter", other);
        // Entering a roof while standing leaves canStandup true.
        Assert.True(character.canStandup);

        Frames(1, KeyCode.LeftControl);
        // The roof is now occupied while crouched, so the next crouch press cannot stand the
        // player up.
        roof.SendMessage("OnTriggerStay", other);
        Frames(1, KeyCode.LeftControl);
        Assert.True(character.isCrouched);

        roof.SendMessage("OnTriggerExit", other);
        Frames(1, KeyCode.LeftControl);
        Assert.False(character.isCrouched);
    }
}

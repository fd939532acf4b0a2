/*
 * Holds the player's settings and live values, and hands each frame and each physics step to
 * whichever State is current. Start records the original scale and joint position, fills the
 * stamina and cooldown values from their settings, then enters the ground state. Start therefore
 * has to run before Update or FixedUpdate, since both call currentState. Switching states goes
 * through SetState, which binds the state to this Character and calls its Init before making it
 * current.
 */
using UnityEngine;

/// <summary>
/// The player: its settings and live values, which the states and triggers read and write, and
/// the current state, run each frame and each physics step.
/// </summary>
public class Character : MonoBehaviour
{
    public State StOnGround;
    public State StInAir;
    [HideInInspector]
    public State currentState;

    public Rigidbody rb;
    public Camera playerCamera;
    public Transform joint;
    public Transform sprintBar;
    public CanvasGroup sprintBarCG;

    //Movement
    public float walkSpeed = 5f;
    public float maxVelocityChange = 1f;

    //Sprint
    public bool enableSprint = true;
    public bool unlimitedSprint = false;
    public KeyCode sprintKey = KeyCode.LeftShift;
    public float sprintSpeed = 7f;
    public float sprintDuration = 5f;
    public float sprintCooldown = .5f;
    public float sprintFOV = 80f;
    public float sprintFOVStepTime = 10f;
    public bool useSprintBar = true;
    public bool hideBarWhenFull = true;

    //Jump
    public bool enableJump = true;
    public KeyCode jumpKey = KeyCode.Space;
    public float jumpPower = 5f;

    //Crouch
    public bool enableCrouch = true;
    public KeyCode crouchKey = KeyCode.LeftControl;
    public float crouchHeight = .75f;
    public float speedReduction = .5f;

    //Head Bob
    public bool enableHeadBob = true;
    public float bobSpeed = 10f;
    public Vector3 bobAmount = new Vector3(.15f, .05f, 0f);

    /// <summary>
    /// In this declaration only canStandup has an initializer, so it starts true while every other
    /// flag here starts false.
    /// </summary>
    [HideInInspector]
    public bool isWalking, isSprinting, isSprintCooldown, isZoomed, isGrounded, isCrouched, canStandup = true;
    [HideInInspector]
    public float sprintRemaining, sprintCooldownReset, timer;
    [HideInInspector]
    public Vector3 originalScale, jointOriginalPos;

    void Start()
    {
        // These values are read once, at Start, so whatever scale and joint position the player
        // has then become the originals.
        originalScale = transform.localScale;
        jointOriginalPos = joint.localPosition;
        // Stamina starts full, measured in seconds of sprint: with the default settings, 5.
        sprintRemaining = sprintDuration;
        sprintCooldownReset = sprintCooldown;

        SetState(StOnGround);
    }

    void Update()
    {
        currentState.Run();
    }

    void FixedUpdate()
    {
        currentState.FixedRun();
    }

    /// <summary>
    /// Character is assigned before Init, so Init can already reach the player. currentState
    /// changes only after Init returns.
    /// </summary>
    public void SetState(State state)
    {
        state.Character = this;
        state.Init();
        currentState = state;
    }
}

// Plays the engine's part for one player: builds what the scene would hold, then runs each line
// of standard input as one frame (or as many as its number says) and prints the player after it.
using System.Globalization;
using UnityEngine;

// Every reference that the states and triggers may read is filled here by hand. Both states come
// from CreateInstance, which only calls the constructor.
var character = new Character
{
    StOnGround = ScriptableObject.CreateInstance<OnGroundState>(),
    StInAir = ScriptableObject.CreateInstance<InAirState>(),
    rb = new Rigidbody(),
    playerCamera = new Camera(),
    joint = new Transform(),
    sprintBar = new Transform(),
    sprintBarCG = new CanvasGroup(),
};
// Both triggers point at the same Character, so their messages change the player that the loop
// prints.
var floor = new tgFloor { Character = character };
var roof = new tgRoof { Character = character };
var other = new CapsuleCollider();
// A fixed 0.02 makes every frame count the same time. Start must come before the first Update,
// because Start calls SetState and currentState is null until then.
Time.deltaTime = 0.02f;
character.SendMessage("Start");

string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    bool Has(string word) => words.Contains(word);
    // Takes the first word that parses as a positive integer, or else 1. For example, "w shift 50"
    // runs 50 frames, while "w 0" and "w -3" run one.
    int frames = words.Select(word => int.TryParse(word, out int n) ? n : 0).FirstOrDefault(n => n > 0, 1);
    // Opposite keys cancel: "w s" gives 0, and "s" alone gives -1.
    Input.axes["Vertical"] = (Has("w") ? 1 : 0) - (Has("s") ? 1 : 0);
    Input.axes["Horizontal"] = (Has("d") ? 1 : 0) - (Has("a") ? 1 : 0);
    // Held keys reset on each line, so shift lasts only for the lines that name it.
    Input.keysHeld.Clear();
    if (Has("shift")) Input.keysHeld.Add(KeyCode.LeftShift);

    for (int i = 0; i < frames; i++)
    {
        // keysDown is cleared every frame, so space and ctrl count as one press on a line's first
        // frame, however many frames follow.
        Input.keysDown.Clear();
        if (i == 0)
        {
            if (Has("space")) Input.keysDown.Add(KeyCode.Space);
            if (Has("ctrl")) Input.keysDown.Add(KeyCode.LeftControl);
            if (Has("land"))
            {
                floor.SendMessage("OnTriggerEnter", other);
                // Nothing here pulls a jumping player down, so landing also zeroes the vertical
                // speed a jump left behind.
                character.rb.velocity.y = 0;
            }
            if (Has("leave")) floor.SendMessage("OnTriggerExit", other);
            if (Has("clear")) roof.SendMessage("OnTriggerExit", other);
        }
        // The roof is entered on the first frame and stayed in on each later frame of the same
        // line.
        if (Has("roof")) roof.SendMessage(i == 0 ? "OnTriggerEnter" : "OnTriggerStay", other);
        character.SendMessage("Update");
        character.SendMessage("FixedUpdate");
    }

    // The invariant culture keeps decimal points as dots whatever the machine's locale; vectors
    // print with two decimals through their own ToString.
    Console.WriteLine(string.Format(CultureInfo.InvariantCulture,
        "{0} grounded={1} crouched={2} sprinting={3} velocity={4} position={5} scale={6} walkSpeed={7:F2} stamina={8:F2} cooldown={9} fov={10:F2} bar={11:F2} alpha={12:F2} joint={13}",
        character.currentState.GetType().Name, character.isGrounded, character.isCrouched, character.isSprinting,
        character.rb.velocity, character.transform.position, character.transform.localScale, character.walkSpeed,
        character.sprintRemaining, character.isSprintCooldown, character.playerCamera.fieldOfView,
        character.sprintBar.localScale.x, character.sprintBarCG.alpha, character.joint.localPosition));
}

/*
 * Drives a top-down rover from held on-screen buttons. The press handlers set a turn direction and
 * a speed, and each physics tick moves the node along its facing, clamps it to a fixed box and
 * rotates it. The same tick enables the approach button only while the nearest approachable spot
 * is within range. A ping plays an animation at the rover, and when it finishes, nearby spots are
 * revealed. Each handler also starts or stops a matching sound through the SoundManager singleton,
 * so that node's _Ready must run before any button is pressed.
 */
using Godot;
using System.Collections.Generic;

namespace Astrozoology.Scripts;

[GlobalClass]
public partial class PlayerRover : Node2D
{
    /// <summary>
    /// Half-extents of the box that _PhysicsProcess clamps the local Position to: X stays in
    /// -226..226 and Y in -106..106.
    /// </summary>
    private const float MAX_X_DIST = 226;
    private const float MAX_Y_DIST = 106;

    [Export] public Node2D riderAttachPoint;

    [ExportGroup("Approaching")]
    [Export] private PanelButton approachButton;
    [Export] private float approachRange = 14.0f;

    [ExportGroup("Ping")]
    [Export] private AnimatedSprite2D pingAnim;
    [Export] private PanelButton pingButton;
    [Export] private float pingRange = 40.0f;

    [ExportGroup("Movement")]
    [Export] private PanelButton leftButton;
    [Export] private PanelButton rightButton;
    [Export] private PanelButton forwardButton;
    [Export] private float speed = 40;
    [Export] private float rotationSpeed = 2.0f;

    private int turnDir;
    private float curSpeed;
    private float pingCooldownLeft;

    /// <summary>
    /// Set in _Ready to the last rover readied, so a second rover would replace the first.
    /// </summary>
    public static PlayerRover Instance { get; private set; }

    public override void _Ready()
    {
        base._Ready();

        Instance = this;

        leftButton.ButtonPressed += StartTurnLeft;
        leftButton.ButtonReleased += StopTurnLeft;
        rightButton.ButtonPressed += StartTurnRight;
        rightButton.ButtonReleased += StopTurnRight;
        forwardButton.ButtonPressed += StartForward;
        forwardButton.ButtonReleased += StopForward;
        pingButton.ButtonPressed += Ping;
        pingAnim.AnimationFinished += FinishPing;
        approachButton.ButtonPressed += StartEncounter;
    }

    private void StartTurnLeft()
    {
        turnDir = -1;
        SoundManager.Instance.StartRoverTurnAudio();
    }

    private void StopTurnLeft()
    {
        turnDir = 0;
        SoundManager.Instance.StopRoverTurnAudio();
    }

    private void StartTurnRight()
    {
        turnDir = 1;
        SoundManager.Instance.StartRoverTurnAudio();
    }

    private void StopTurnRight()
    {
        turnDir = 0;
        SoundManager.Instance.StopRoverTurnAudio();
    }

    private void StartForward()
    {
        // Speed is all-or-nothing: full speed while held and zero on release, with no
        // acceleration.
        curSpeed = speed;
        SoundManager.Instance.StartRoverAudio();
    }

    private void StopForward()
    {
        curSpeed = 0;
        SoundManager.Instance.StopRoverAudio();
    }

    private void Ping()
    {
        // The animation is moved to the rover once at ping time, and FinishPing reads this
        // position back as the pulse origin.
        pingAnim.GlobalPosition = GlobalPosition;
        SoundManager.Instance.PlayPing();
        pingAnim.Play();
    }

    private void FinishPing()
    {
        // Spots are revealed when the pulse animation finishes, measured from where the pulse was
        // sent, even if the rover has moved on since.
        CreatureSpot.PingAll();

        List<CreatureSpot> spots = CreatureSpot.GetSpotsInRange(pingAnim.GlobalPosition, pingRange);
        foreach (CreatureSpot spot in spots)
            spot.Reveal();
    }

    private void StartEncounter()
    {
        // _PhysicsProcess enables the button only while a closest approachable spot exists within
        // approachRange, and this handler relies on that.
        CreatureSpot.GetClosestApproachable(GlobalPosition).Approach();
    }

    public override void _PhysicsProcess(double delta)
    {
        base._PhysicsProcess(delta);

        Vector2 pos = Position;
        // Transform.Y is the node's local down axis, so negating it moves the rover toward its
        // facing. For example, at Rotation 0 and speed 40, one second moves Position by (0, -40).
        pos += -Transform.Y * curSpeed * (float)delta;
        // Each axis is clamped separately after the move, so against an edge the rover still
        // slides along it.
        pos.X = Mathf.Clamp(pos.X, -MAX_X_DIST, MAX_X_DIST);
        pos.Y = Mathf.Clamp(pos.Y, -MAX_Y_DIST, MAX_Y_DIST);
        Position = pos;
        // turnDir of -1, 0 or 1, scaled by rotationSpeed, gives radians per second. At 2.0,
        // holding right for one second adds 2 radians.
        Rotation += turnDir * rotationSpeed * (float)delta;


        // This is rechecked every tick so the button follows the rover, and a null result disables
        // it.
        CreatureSpot closest = CreatureSpot.GetClosestApproachable(GlobalPosition);
        if (closest != null && closest.GlobalPosition.DistanceTo(GlobalPosition) <= approachRange)
            approachButton.Enable(); 
        else
            approachButton.Disable();
    }
}

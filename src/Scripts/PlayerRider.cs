using Godot;



namespace Astrozoology.Scripts;


/// <summary>
/// Component to follow the player
/// </summary>
[GlobalClass]
public partial class PlayerRider : Node2D
{
    public override void _Process(double delta)
    {
        base._Process(delta);

        // Assumes PlayerRover.Instance exists and has a rider attach point every frame; otherwise
        // this throws.
        GlobalPosition = PlayerRover.Instance.riderAttachPoint.GlobalPosition;
    }
}

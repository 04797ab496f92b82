using Godot;

namespace Astrozoology.Scripts;


/// <summary>
/// Custom button with basic flow, circumventing limitations of regular Godot UI presses
/// </summary>
[GlobalClass]
public partial class PanelButton : Area2D
{
    /// <summary>
    /// Signal sent when the button is pressed
    /// </summary>
    [Signal]
    public delegate void ButtonPressedEventHandler();

    /// <summary>
    /// Signal sent when the button is released
    /// </summary>
    [Signal]
    public delegate void ButtonReleasedEventHandler();

    /// <summary>
    /// Is the button able to be pressed?
    /// </summary>
    protected bool disabled = false;
    /// <summary>
    /// Is the button currently pressed?
    /// </summary>
    protected bool pressed = false;




    /// <summary>
    /// Only events over this area's shapes arrive here, so a release outside the hitbox is never
    /// seen; _MouseExit covers that case.
    /// </summary>
    public override void _InputEvent(Viewport viewport, InputEvent e, int shapeIdx)
    {
        //disabled buttons cant be pressed
        if (disabled) { return; }

        //when the mouse clicks within the area
        if (e.IsActionPressed("lclick"))
        {
            //press
            Press();
        }
        else if (e.IsActionReleased("lclick"))
        {
            //unpress
            Unpress();
        }
    }


    /// <summary>
    /// When the mouse leaves the button hitbox
    /// </summary>
    public override void _MouseExit()
    {
        //automatically unpress the button
        Unpress();
    }


    /// <summary>
    /// Make the button unable to be pressed
    /// </summary>
    public virtual void Disable()
    {
        //if it isnt already disabled
        if (!disabled)
        {
            //disable it
            disabled = true;
            // Unpress before changing Modulate, because Unpress resets it to full white; doing it
            // after would overwrite the half-transparent disabled look. A held button also gets
            // its release signal when disabled.
            Unpress();
            //visuals
            Modulate = new Color(1, 1, 1, 0.5f);
        }
    }

    /// <summary>
    /// Make the button able to be pressed
    /// </summary>
    public virtual void Enable()
    {
        //if it is currently disabled
        if (disabled)
        {
            //enable it
            disabled = false;
            //visuals
            Modulate = new Color(1, 1, 1, 1);
        }
    }


    /// <summary>
    /// Make the button pressed
    /// </summary>
    protected virtual void Press()
    {
        //if its not already pressed
        if (!pressed)
        {
            // Guarded by the flag, so holding or repeating the click emits ButtonPressed only once
            // per press.
            pressed = true;
            //visuals
            Modulate = new Color(0.5f, 0.5f, 0.5f, 1);
            //lean mean signal machine
            EmitSignal(SignalName.ButtonPressed);
        }
    }

    /// <summary>
    /// Release the button
    /// </summary>
    protected virtual void Unpress()
    {
        //if it is currently pressed
        if (pressed)
        {
            // Clearing the flag first means a repeated call, such as a mouse exit right after a
            // release, does nothing and never emits a second release signal.
            pressed = false;
            //visuals
            Modulate = new Color(1, 1, 1, 1);
            //always send the signal, incase the player leaves the button when unpressing
            EmitSignal(SignalName.ButtonReleased);
        }
    }
}

/*
 * Shows a destination's name as a clickable label and signals hover, unhover and left-click, only
 * while it is enabled and holds a destination.
 */
using Astrozoology.Resources;
using Godot;
namespace Astrozoology.Scripts;

/// <summary>
/// Label with logic for holding a destination option.
/// </summary>
[GlobalClass]
public partial class DestinationOption : Label
{
	[Signal]
	public delegate void OptionMousedEventHandler(DestinationData data);
	[Signal]
	public delegate void OptionUnmousedEventHandler();
	[Signal]
	public delegate void OptionClickedEventHandler(DestinationData data);

	public bool disabled = false;

	DestinationData destination;

	public override void _Ready()
	{
		base._Ready();
		// Stop lets the label receive mouse events and _GuiInput; a Label otherwise ignores the
		// mouse by default.
		MouseFilter = MouseFilterEnum.Stop;
		MouseEntered += OnMouseEnter;
		MouseExited += OnMouseExit;
	}

	public void AssignDest(DestinationData dest)
	{
		destination = dest;

		if (dest != null)
		{
			Text = dest.name;
		}
		else
		{
			// A null destination blanks the text and makes the option unselectable.
			Text = "";
		}

	}

	public bool IsSelectable()
	{
		return !disabled && destination != null;
	}

	private void OnMouseEnter()
	{
		if (IsSelectable())
		{
			EmitSignal(SignalName.OptionMoused, destination);
		}
	}

	private void OnMouseExit()
	{
		if (IsSelectable())
		{
			EmitSignal(SignalName.OptionUnmoused);
		}
	}

	public override void _GuiInput(InputEvent e)
	{
		// "lclick" must be defined as an input action.
		if (IsSelectable() && e.IsActionPressed("lclick"))
		{
			EmitSignal(SignalName.OptionClicked, destination);
		}
	}

}

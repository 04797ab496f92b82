/*
 * Makes a panel button press only after left click is held until its progress animation ends.
 * Pressing dims the button and plays the animation. Releasing, moving the mouse away or disabling
 * the button resets it. The held flag stops either step from repeating.
 */
using Godot;

namespace Astrozoology.Scripts;

[GlobalClass]
public partial class HoldPanelButton : PanelButton {
	[Export]
	private AnimatedSprite2D progressAnim;
	private bool held;
	
	public override void _Ready() {
		base._Ready();
		progressAnim.Visible = false;
		progressAnim.AnimationFinished += FinishHold;
	}
	
	public override void _InputEvent(Viewport viewport, InputEvent e, int shapeIdx) {
		if (disabled) {
			return;
		}
		if (e.IsActionPressed("lclick")) {
			Hold();
		} else if (e.IsActionReleased("lclick")) {
			Unhold();
		}
	}
	
	public override void _MouseExit() {
		base._MouseExit();
		Unhold();
	}
	
	public override void Disable() {
		Unhold();
		base.Disable();
	}
	
	private void Hold() {
		if (!held) {
			held = true;
			Modulate = new Color(0.5f, 0.5f, 0.5f);
			progressAnim.Visible = true;
			progressAnim.Play("default");
		}
	}
	
	private void Unhold() {
		if (held) {
			held = false;
			Modulate = new Color(1, 1, 1);
			progressAnim.Visible = false;
			progressAnim.Stop();
		}
	}
	
	/// <summary>
	/// Runs when the animation ends, so the press happens only after a full hold.
	/// </summary>
	private void FinishHold() {
		Press();
		Unpress();
		Unhold();
	}
}

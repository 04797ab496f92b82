using Godot;

namespace Astrozoology.Scripts;

[GlobalClass]
public partial class ExperimentButton : PanelButton
{
    [Signal]
    public delegate void DoExperimentEventHandler(int experiment);

    [Export] private Astrozoology.Resources.Encounter.EXPERIMENTS experiment;
    public bool RequiresCloseRange()
    {
        return experiment switch
        {
            Astrozoology.Resources.Encounter.EXPERIMENTS.SCAN => true,
            Astrozoology.Resources.Encounter.EXPERIMENTS.SAMPLE => true,
            _ => false,
        };
    }

    protected override void Press()
    {
        // The pressed state is read before the base press runs, so the experiment only fires when
        // the button was not already pressed.
        bool wasPressed = pressed;
        base.Press();

        if (!wasPressed)
        {
            EmitSignal(SignalName.DoExperiment, (int)experiment);
        }
    }
}

/*
 * Pairs a button with one EXPERIMENTS value and reports that value as an int through the
 * DoExperiment signal, which EncounterManager subscribes to.
 */
using Godot;
using Astrozoology.Resources;

namespace Astrozoology.Scripts;

[GlobalClass]
public partial class ExperimentButton : PanelButton
{
    [Signal]
    public delegate void DoExperimentEventHandler(int experiment);

    [Export] private Encounter.EXPERIMENTS experiment;
    /// <summary>
    /// SCAN and SAMPLE return true; EncounterManager keeps those buttons disabled unless the
    /// distance is CLOSE.
    /// </summary>
    public bool RequiresCloseRange()
    {
        return experiment switch
        {
            Encounter.EXPERIMENTS.SCAN => true,
            Encounter.EXPERIMENTS.SAMPLE => true,
            _ => false,
        };
    }

    protected override void Press()
    {
        // Captured before base.Press so the signal fires only when pressed was false beforehand.
        bool wasPressed = pressed;
        base.Press();

        if (!wasPressed)
        {
            EmitSignal(SignalName.DoExperiment, (int)experiment);
        }
    }
}

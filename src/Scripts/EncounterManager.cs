/*
 * Runs one encounter at a time. A StartEncounter overload sets the current encounter, resets
 * distance to FAR and plays the intro dialogue. _Ready wires the buttons to the movement,
 * experiment and leave handlers. Each handler asks the encounter for a response, adds its points
 * to the GameManager score, records whether it is a failure and plays its dialogue chain.
 * PlayDialogue locks every control except the next button, and AdvanceDialogue re-enables controls
 * allowed at the current distance once a chain ends without a queued failure.
 */
using Godot;
using Astrozoology.Resources;

namespace Astrozoology.Scripts;

[GlobalClass]
public partial class EncounterManager : Node2D
{
    const string ENCOUNTERS_FOLDER = "res://Resources/Encounters/";
    /// <summary>
    /// Values run CLOSE=0, MEDIUM=1, FAR=2, so MoveCloser subtracts 1 and MoveFarther adds 1 on
    /// this scale.
    /// </summary>
    public enum DISTANCE
    {
        CLOSE,
        MEDIUM,
        FAR
    }

    /// <summary>
    /// Applied as the label's font colour for lines that begin with an opening curly quote.
    /// </summary>
    public static readonly Color madisonColor = new(0, 1, 0.76f, 1);

    [Export] Label dialogueLabel;
    [Export] PanelButton nextButton;
    [Export] PanelButton leaveButton;
    [Export] ExperimentButton[] experimentButtons;
    [ExportGroup("Movement")]
    [Export] PanelButton forwardButton;
    [Export] PanelButton backButton;
    [Export] Sprite2D farIndicator;
    [Export] Sprite2D medIndicator;
    [Export] Sprite2D closeIndicator;

    Encounter curEncounter;
    DialogueChain curChain;
    
    DISTANCE distance = DISTANCE.FAR;
    /// <summary>
    /// While true, reaching the end of a chain re-enables nothing, so the next button stays the
    /// only enabled control.
    /// </summary>
    bool failureQueued = false;

    public override void _Ready()
    {
        base._Ready();
        leaveButton.ButtonPressed += LeaveEncounter;
        nextButton.ButtonPressed += AdvanceDialogue;
        forwardButton.ButtonPressed += MoveCloser;
        backButton.ButtonPressed += MoveFarther;
        foreach(var button in experimentButtons)
        {
            button.DoExperiment += HandleExperiment;
        }
    }

    public void StartEncounter(string fileName)
    {
        curEncounter = new Encounter(ENCOUNTERS_FOLDER + fileName);
        // Cleared here so a failure from an earlier encounter cannot hold the controls locked
        // after the new intro.
        failureQueued = false;

        // reset distance indicator
        distance = DISTANCE.FAR;
        UpdateDistanceIndicator();

        PlayDialogue(curEncounter.introDialogue);
    }

    public void StartEncounter(Encounter encounter)
    {
        // Unlike the path-based overload, an encounter passed in gets DoExtraInit run before use.
        encounter.DoExtraInit();
        curEncounter = encounter;
        failureQueued = false;

        // reset distance indicator
        distance = DISTANCE.FAR;
        UpdateDistanceIndicator();

        PlayDialogue(curEncounter.introDialogue);
    }

    private void PlayDialogue(DialogueChain chain)
    {
        // disable everything
        forwardButton.Disable();
        backButton.Disable();
        leaveButton.Disable();
        ToggleExperiments(false);
        nextButton.Disable();
        nextButton.Enable();
        
        // load new chain
        curChain = chain;
        // Reset comes before the first advance so a chain played earlier starts again from its
        // first line.
        chain.Reset();

        // Shows the first line at once; for a one-line chain, this call also restores the
        // controls.
        AdvanceDialogue();
    }

    private void AdvanceDialogue()
    {
        // this shouldn't happen, but just in case...
        var curLine = curChain.GetNextLine();
        if (curLine == null)
        {
            // Running out of lines hands control to GameManager to leave the encounter.
            LeaveEncounter();
            return;
        }
        dialogueLabel.Text = curLine;

        // make Madison talk in green
        if (curLine[0] == '“' && !dialogueLabel.HasThemeColorOverride("font_color"))
        {
            dialogueLabel.AddThemeColorOverride("font_color", madisonColor);
        } else if (curLine[0] != '“' && dialogueLabel.HasThemeColorOverride("font_color"))
        {
            dialogueLabel.RemoveThemeColorOverride("font_color");
        }

        // if we're at the end of the chain, restore disabled buttons
        // but don't restore experiments we can't access
        if (!failureQueued && curChain.Exhausted())
        {
            nextButton.Disable();
            leaveButton.Enable();
            ToggleExperiments(true);
            if (distance != DISTANCE.CLOSE)
            {
                forwardButton.Enable();
            } 
            if (distance != DISTANCE.FAR)
            {
                backButton.Enable();
            }
        }
    }

    private void ToggleExperiments(bool enabled)
    {
        foreach(var button in experimentButtons)
        {
            // At MEDIUM, for example, buttons whose RequiresCloseRange is true stay disabled while
            // the others enable; when enabled is false, every button is disabled.
            if (enabled && (distance == DISTANCE.CLOSE || !button.RequiresCloseRange()))
            {
                button.Enable();
            } else
            {
                button.Disable();
            }
        }
    }

    private void MoveCloser()
    {
        var oldDistance = distance;
        // From MEDIUM (1), subtracting 1 gives CLOSE (0); AdvanceDialogue later re-enables forward
        // only when not at CLOSE.
        distance -= 1;
        if (distance == DISTANCE.CLOSE)
        {
            forwardButton.Disable();
        }
        UpdateDistanceIndicator();
        // The encounter gets both the old and the new distance, so a response can depend on the
        // direction of the move.
        var response = curEncounter.GetMovementResponse(oldDistance, distance);
        // Stored before PlayDialogue so AdvanceDialogue sees it when the response chain ends.
        failureQueued = response.isFailure;
        GameManager.Instance.playerScore += response.ClaimPoints();
        PlayDialogue(response.chain);
    }

    private void MoveFarther()
    {
        var oldDistance = distance;
        distance += 1;
        if(distance == DISTANCE.FAR)
        {
            backButton.Disable();
        }
        UpdateDistanceIndicator();
        var response = curEncounter.GetMovementResponse(oldDistance, distance);
        failureQueued = response.isFailure;
        GameManager.Instance.playerScore += response.ClaimPoints();
        PlayDialogue(response.chain);
    }

    private void UpdateDistanceIndicator()
    {
        farIndicator.Visible = distance == DISTANCE.FAR;
        medIndicator.Visible = distance == DISTANCE.MEDIUM;
        closeIndicator.Visible = distance == DISTANCE.CLOSE;
    }

    private void HandleExperiment(int experimentNum)
    {
        // The signal delivers the experiment as an int; it is cast back and judged against the
        // current distance.
        var experiment = (Encounter.EXPERIMENTS)experimentNum;
        var response = curEncounter.GetExperimentResponse(experiment, distance);
        failureQueued = response.isFailure;
        GameManager.Instance.playerScore += response.ClaimPoints();
        PlayDialogue(response.chain);
    }

    private void LeaveEncounter()
    {
        GameManager.Instance.LeaveEncounter();
    }
}

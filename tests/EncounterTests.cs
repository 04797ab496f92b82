/*
 * Checks that Encounter reads the glowmoth file into its intro dialogue and into movement and
 * experiment responses, each looked up by the ranges or experiment given. It also checks that a
 * response's points are paid only once. A missing file is expected to leave every response null
 * after printing an error.
 */
using System;
using System.IO;
using Astrozoology.Resources;
using Xunit;
using static Astrozoology.Resources.Encounter.EXPERIMENTS;
using static Astrozoology.Scripts.EncounterManager.DISTANCE;

// the game keeps static instances and a static list of spots
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Astrozoology.Tests;

public class EncounterTests
{
    static Encounter Glowmoth() => new("res://Resources/Encounters/glowmoth.txt");

    [Fact]
    public void EachMoveAnswersFromItsOwnSlot()
    {
        var encounter = Glowmoth();
        Assert.Equal("A shimmering shape drifts over the grass.", encounter.introDialogue.GetNextLine());
        // GetMovementResponse takes the range moved from, then the range moved to.
        Assert.StartsWith("Moving in to medium range", encounter.GetMovementResponse(FAR, MEDIUM).chain.GetNextLine());
        Assert.StartsWith("Moving up close", encounter.GetMovementResponse(MEDIUM, CLOSE).chain.GetNextLine());
        Assert.StartsWith("Backing out to medium range", encounter.GetMovementResponse(CLOSE, MEDIUM).chain.GetNextLine());
        Assert.StartsWith("Backing off to far range", encounter.GetMovementResponse(MEDIUM, FAR).chain.GetNextLine());
    }

    [Fact]
    public void EachExperimentAnswersFromItsOwnSlotAtItsRange()
    {
        var encounter = Glowmoth();
        (Encounter.EXPERIMENTS, Scripts.EncounterManager.DISTANCE, string)[] cases =
        [
            (LOOK, FAR, "Looking from far"), (LOOK, MEDIUM, "Looking from medium range"), (LOOK, CLOSE, "Looking up close"),
            (LISTEN, FAR, "Listening from far"), (LISTEN, MEDIUM, "Listening from medium range"), (LISTEN, CLOSE, "Listening up close"),
            (WAIT, FAR, "Waiting"), (ENV, MEDIUM, "Checking the surroundings"), (SCAN, CLOSE, "Scanning up close"), (SAMPLE, CLOSE, "Sampling up close"),
        ];
        // Only the start of each response's first line is compared.
        foreach (var (experiment, distance, answer) in cases)
            Assert.StartsWith(answer, encounter.GetExperimentResponse(experiment, distance).chain.GetNextLine());
        // Of these cases, only Sample at close is expected to be a failure.
        Assert.True(encounter.GetExperimentResponse(SAMPLE, CLOSE).isFailure);
        Assert.False(encounter.GetExperimentResponse(SCAN, CLOSE).isFailure);
    }

    [Fact]
    public void ResponsePointsArePaidOnce()
    {
        var scan = Glowmoth().GetExperimentResponse(SCAN, CLOSE);
        Assert.Equal(10, scan.ClaimPoints());
        // A second claim on the same response returns 0.
        Assert.Equal(0, scan.ClaimPoints());
    }

    [Fact]
    public void MissingFileLeavesNoResponsesAfterAnError()
    {
        var error = new StringWriter();
        var standardError = Console.Error;
        // GD.PushError writes to Console.Error, so a writer takes its place here. The finally
        // restores it even when an assertion throws, and the message is checked only after that.
        Console.SetError(error);
        try
        {
            var encounter = new Encounter("res://Resources/Encounters/missing.txt");
            Assert.Null(encounter.introDialogue);
            Assert.Null(encounter.GetMovementResponse(FAR, MEDIUM));
            Assert.Null(encounter.GetExperimentResponse(LOOK, FAR));
        }
        finally
        {
            Console.SetError(standardError);
        }
        Assert.Contains("could not access file res://Resources/Encounters/missing.txt", error.ToString());
    }
}

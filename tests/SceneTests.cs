using System;
using System.IO;
using Astrozoology.Example;
using Astrozoology.Scripts;
using Godot;
using Xunit;

namespace Astrozoology.Tests;

/// <summary>
/// Plays the example's main scene with the stand-in's pointer, reading what it prints.
/// </summary>
public sealed class SceneTests : IDisposable
{
    /// <summary>
    /// Three Next clicks step through the three intro lines and end the intro.
    /// </summary>
    const string Intro = "click Next\nclick Next\nclick Next\n";
    /// <summary>
    /// From the map's start, drives onto the first spot, pings it, approaches and reads the intro.
    /// </summary>
    const string ToSpot = "press Forward\nwait 1.5\nrelease\nclick Ping\nwait 1.2\nclick Approach\nclick Next\n";

    readonly SceneTree tree = new();
    readonly GameManager scene = MainScene.Build();

    /// <summary>
    /// Adding the scene to the in-tree root runs _EnterTree and _Ready through the whole scene.
    /// </summary>
    public SceneTests() => tree.Root.AddChild(scene);

    // takes the scene out of the tree, so the static list of spots starts empty
    public void Dispose() => tree.Root.RemoveChild(scene);

    /// <summary>
    /// Run sends output to this writer for the call. It first prints any labels changed since the
    /// last drawn frame, then runs one frame after each command.
    /// </summary>
    string Play(string commands)
    {
        var output = new StringWriter();
        tree.Run(new StringReader(commands), output);
        return output.ToString();
    }

    [Fact]
    public void IntroPlaysLineByLineThenOffersTheTutorial()
    {
        // The first intro line is set while the scene readies. Run draws once before reading, so
        // an empty command list prints just that line.
        Assert.Equal("Dialogue: Welcome aboard, zoologist.\n", Play(""));
        Assert.Equal("Dialogue (coloured): “Hi! I'm Madison, your field partner.”\n", Play("click Next"));
        Assert.Equal("Dialogue: Pick a destination when ready.\n", Play("click Next"));
        string end = Play("click Next\nshow");
        Assert.Contains("Option1: Tutorial Moon", end);
        // Once the intro ends, the Next button is expected at half alpha.
        Assert.Contains("/InterstellarManager/Next at (0, 0) rotation 0 modulate (1, 1, 1, 0.5)", end);
    }

    [Fact]
    public void HoveringAnOptionShowsItsDescriptionOnceTheIntroEnds()
    {
        // Clicking an option during the intro leaves the intro running, so the next click on Next
        // still shows the second line.
        Assert.Contains("Madison", Play("hover Option1\nclick Option1\nclick Next"));
        Play("click Next\nclick Next");
        Assert.Equal("Dialogue: A quiet moon to learn the ropes.\n", Play("hover Option1"));
        // Hovering Next after the intro empties the dialogue.
        Assert.Equal("Dialogue: \n", Play("hover Next"));
    }

    [Fact]
    public void ChoosingTheTutorialOpensItsMapThenTheOtherDestinations()
    {
        // Choosing the tutorial puts its map under LocalNavScreen. After Leave, the two other
        // destinations take the options.
        Assert.Contains("/LocalNavScreen/TutorialMap/Spot2", Play(Intro + "click Option1\nshow"));
        string space = Play("click Leave");
        Assert.Contains("Option1: Pod Valley", space);
        Assert.Contains("Option2: Rat Burrow", space);
    }

    [Fact]
    public void RoverDrivesAndTurnsWhileHeldWithinItsBounds()
    {
        Play(Intro + "click Option1");
        var rover = PlayerRover.Instance;
        // Holding Forward plays the drive sound. After about a second of frames the rover's Y is
        // expected between -45 and -35.
        Assert.Contains("RoverAudio playing", Play("press Forward\nwait 1\nshow"));
        Play("release");
        var stopped = rover.Position;
        Assert.InRange(stopped.Y, -45, -35);
        // On release the sound stops, and the rover keeps its place through a further second.
        Assert.Contains("RoverAudio stopped", Play("wait 1\nshow"));
        Assert.Equal(stopped, rover.Position);

        Assert.Contains("RoverTurnAudio playing", Play("press Right\nwait 0.5\nshow"));
        Play("release\nwait 1");
        // Right is held for about half a second and then one more second passes. The asserted 0.9
        // to 1.2 radians therefore also checks that turning stops on release.
        Assert.InRange(rover.Rotation, 0.9f, 1.2f);
        Play("press Forward\nwait 8\nrelease\nwait 0.1");
        // Eight seconds of driving must end at exactly this point, which the test's name ties to
        // the rover's bounds.
        Assert.Equal(new Vector2(226, -106), rover.Position);
        // After the drive, the rider must sit exactly on the rover's attach point.
        Assert.Equal(rover.riderAttachPoint.GlobalPosition, scene.GetChildOfType<PlayerRider>(true).GlobalPosition);
    }

    [Fact]
    public void PingRevealsSpotsInRangeAndApproachStartsTheirEncounter()
    {
        Play(Intro + "click Option1\npress Forward\nwait 1\nrelease\nclick Ping");
        Assert.DoesNotContain("Spot1/Dot", Play("show"));
        string pinged = Play("wait 1.2\nshow");
        Assert.Contains("Spot1/Dot", pinged);
        // Spot2, at (150, 0) on the tutorial map, stays unrevealed from here.
        Assert.DoesNotContain("Spot2/Dot", pinged);
        // Approach prints nothing from this position. After half a second more of driving, it
        // starts the glowmoth encounter.
        Assert.Equal("", Play("click Approach"));
        Assert.Contains("Dialogue: A shimmering shape", Play("press Forward\nwait 0.5\nrelease\nclick Approach"));
    }

    [Fact]
    public void EncounterAnswersMovesAndExperimentsUntilAFailureEndsIt()
    {
        Play(Intro + "click Option1\n" + ToSpot);
        // The click on Scan straight after the move prints no scan line. The indicators switch
        // from Far to Medium, and show lists only visible nodes.
        string medium = Play("click Forward\nclick Scan\nshow");
        Assert.Contains("Dialogue: Moving in to medium range", medium);
        Assert.DoesNotContain("Scanning", medium);
        Assert.Contains("/EncounterManager/Medium ", medium);
        Assert.DoesNotContain("/EncounterManager/Far ", medium);

        int score = GameManager.Instance.playerScore;
        string close = Play("click Forward\nclick Next\nclick Scan\nshow");
        Assert.Contains("Dialogue: Scanning up close", close);
        Assert.Contains("/EncounterManager/Close ", close);
        // Of the 15 points, 10 are the close scan's, as EncounterTests shows; the other 5 come
        // from the steps before it.
        Assert.Equal(score + 5 + 10, GameManager.Instance.playerScore);

        // Sample at close is a failure response and ends the encounter. One more Next returns to
        // the map, with Spot1 listed again.
        Assert.EndsWith("Dialogue (coloured): “Well, that's that.”\n", Play("click Sample\nclick Next"));
        Assert.Contains("/LocalNavScreen/TutorialMap/Spot1 ", Play("click Next\nshow"));
    }

    [Fact]
    public void PodPopsAtCloseRangeThenAnswersFromThePoppedFile()
    {
        // After the tutorial, Option1 is Pod Valley, whose only spot uses the PodEncounter
        // builder.
        Play(Intro + "click Option1\nclick Leave\nclick Option1\n" + ToSpot);
        // Two moves reach close range, where the pod bursts. Later answers, such as the Listen and
        // the Back move, come from the popped file.
        Assert.Contains("Dialogue: Touching it, the closed pod bursts open!", Play("click Forward\nclick Forward\nclick Next\nclick Listen"));
        Assert.Contains("Dialogue: Backing out to medium range, the open pod", Play("click Next\nclick Back"));
        string local = Play("click Leave\nshow");
        Assert.Contains("/LocalNavScreen/PodMap/Spot1 ", local);
        // Back on the map, the pod's dot is not shown.
        Assert.DoesNotContain("Spot1/Dot", local);
    }

    [Fact]
    public void RatFallsAsleepOnWaitAfterAMoveThenAnswersFromTheAsleepFile()
    {
        Play(Intro + "click Option1\nclick Leave\nclick Option2\n" + ToSpot);
        Assert.Contains("Dialogue: Waiting, the awake rat grooms.", Play("click Wait"));
        // A Wait with no move before it keeps the rat awake. A move first makes the next Wait put
        // it to sleep, and the Look after that answers from the asleep file.
        Assert.Contains("Dialogue: Waiting, the awake rat curls up", Play("click Forward\nclick Wait"));
        Assert.Contains("Dialogue: Looking from medium range, the sleeping rat", Play("click Next\nclick Look"));
    }

    [Fact]
    public void LeavingTheLastDestinationPlaysTheOutroEndingWithTheScore()
    {
        // The tutorial plus two destinations make three visits, and the outro starts only when the
        // third is left.
        Assert.DoesNotContain("every destination", Play(Intro + "click Option1\nclick Leave\nclick Option1\nclick Leave"));
        Assert.Contains("Dialogue: That was every destination.", Play("click Option1\nclick Leave"));
        // The outro's last line reports the score out of 170; this run scored nothing.
        Assert.EndsWith("Dialogue: (Oh, and by the way, you got 0/170 science points.)\n", Play("click Next\nclick Next"));
    }

    [Fact]
    public void HoldingTheExitButtonThroughItsAnimationQuits()
    {
        // Released after half a second, the exit button's one-second animation never finishes, so
        // the scene stays.
        Assert.Contains("/root/GameManager/Exit", Play("press Exit\nwait 0.5\nrelease\nwait 1\nshow"));
        // Held for the press frame plus the wait's frames, the one-second animation finishes and
        // the game quits. Run then reads no more commands, so show never runs and no /root line
        // appears.
        Assert.DoesNotContain("/root", Play("press Exit\nwait 1\nshow"));
    }
}

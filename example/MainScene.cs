// Stand-in for the main scene file and the engine's start: builds the scene in code, as the
// scene file would hold it, and runs it on the stand-in engine with standard input as the mouse.
using System;
using Godot;
using Astrozoology.Resources;
using Astrozoology.Scripts;

namespace Astrozoology.Example;

/// <summary>
/// Entry point and scene builder. Build is also called directly by the tests, so it must return the
/// scene detached and fully set up.
/// </summary>
public static class MainScene
{
    /// <summary>
    /// Folder prefix for the special encounters' files. Its trailing slash lets the file names be
    /// appended directly.
    /// </summary>
    const string Encounters = "res://Resources/Encounters/";

    public static void Main()
    {
        // A new SceneTree enters its Root into the tree at once, so whatever is added to Root next
        // gets _EnterTree and _Ready.
        var tree = new SceneTree();
        // Build must finish every export before this call, because adding to the in-tree root runs
        // _Ready through the whole scene, children first.
        tree.Root.AddChild(Build());
        // Each line of standard input is one pointer or time command, and the game runs until a
        // quit or the end of input.
        tree.Run(Console.In);
    }

    /// <summary>
    /// The main scene: GameManager with its screens, sound and exit button.
    /// </summary>
    public static GameManager Build()
    {
        // These nodes hang under parents that are not yet in a tree, so AddChild only links them.
        // No engine callback runs until Main or a test attaches the scene.
        var game = New<GameManager>("GameManager");
        var space = New<InterstellarManager>("InterstellarManager", game);
        var local = New<LocalNavScreen>("LocalNavScreen", game);
        var encounter = New<EncounterManager>("EncounterManager", game);
        var sound = New<SoundManager>("SoundManager", game);
        var exit = New<HoldPanelButton>("Exit", game);
        // Export takes name and value pairs in turn. Each name must match a field or property of
        // the target or of one of its base types.
        Export(game, "interstellarManager", space, "localNavScreen", local, "encounterManager", encounter, "exitButton", exit);
        Export(exit, "progressAnim", New<AnimatedSprite2D>("ExitProgress", exit));
        Export(sound, "roverAudio", New<AudioStreamPlayer>("RoverAudio", sound),
            "roverTurnAudio", New<AudioStreamPlayer>("RoverTurnAudio", sound),
            "pingAudio", New<AudioStreamPlayer>("PingAudio", sound));

        // The tutorial's two spots name plain encounter files. Each later destination has one spot
        // whose file is null and whose encounter comes from a builder that sets two file paths on
        // an Encounter subclass.
        Export(space, "dialogueLabel", New<Label>("Dialogue", space), "nextButton", New<PanelButton>("Next", space),
            "options", new[] { New<DestinationOption>("Option1", space), New<DestinationOption>("Option2", space), New<DestinationOption>("Option3", space) },
            "introLines", new[] { "Welcome aboard, zoologist.", "“Hi! I'm Madison, your field partner.”", "Pick a destination when ready." },
            "outroLines", new[] { "That was every destination.", "“What a trip!”", "(the score goes here)" },
            "tutorialDestination", Destination("Tutorial Moon", "A quiet moon to learn the ropes.", "TutorialMap",
                (new(0, -60), "glowmoth.txt", null), (new(150, 0), "glowmoth.txt", null)),
            "destinations", new[]
            {
                Destination("Pod Valley", "Warm mud, full of strange pods.", "PodMap", (new(0, -60), null, () => Special<PodEncounter>(
                    "intactFilePath", Encounters + "pod_intact.txt", "poppedFilePath", Encounters + "pod_popped.txt"))),
                Destination("Rat Burrow", "Something lives underground.", "RatMap", (new(0, -60), null, () => Special<RatEncounter>(
                    "awakeFilePath", Encounters + "rat_awake.txt", "asleepFilePath", Encounters + "rat_asleep.txt"))),
            });

        var rover = New<PlayerRover>("Rover", local);
        Export(local, "leaveButton", New<PanelButton>("Leave", local), "rover", rover);
        Export(rover, "riderAttachPoint", New<Node2D>("RiderAttach", rover), "approachButton", New<PanelButton>("Approach", local),
            "pingButton", New<PanelButton>("Ping", local), "pingAnim", New<AnimatedSprite2D>("PingPulse", local),
            "leftButton", New<PanelButton>("Left", local), "rightButton", New<PanelButton>("Right", local),
            "forwardButton", New<PanelButton>("Forward", local));
        // This is set after Export, since the field must already hold the attach node. The offset
        // is relative to the rover.
        rover.riderAttachPoint.Position = new(0, -4);
        // The rider is exported nowhere, so the tests find it by its type.
        New<PlayerRider>("Rider", local);

        var experiments = Enum.GetValues<Encounter.EXPERIMENTS>();
        var experimentButtons = new ExperimentButton[experiments.Length];
        for (int i = 0; i < experiments.Length; i++)
        {
            string name = experiments[i].ToString();
            // The button name keeps the enum value's first letter and lower-cases the rest, so
            // LOOK gives Look and ENV gives Env. The tests click the buttons by these names.
            experimentButtons[i] = New<ExperimentButton>(name[0] + name[1..].ToLower(), encounter);
            Export(experimentButtons[i], "experiment", experiments[i]);
        }
        Export(encounter, "dialogueLabel", New<Label>("Dialogue", encounter), "nextButton", New<PanelButton>("Next", encounter),
            "leaveButton", New<PanelButton>("Leave", encounter), "experimentButtons", experimentButtons,
            "forwardButton", New<PanelButton>("Forward", encounter), "backButton", New<PanelButton>("Back", encounter),
            "farIndicator", New<Sprite2D>("Far", encounter), "medIndicator", New<Sprite2D>("Medium", encounter),
            "closeIndicator", New<Sprite2D>("Close", encounter));
        return game;
    }

    /// <summary>
    /// A destination whose map holds one creature spot at each place given, with an encounter
    /// file or a builder for its special encounter.
    /// </summary>
    static DestinationData Destination(string name, string description, string mapName,
        params (Vector2 at, string file, Func<Encounter> special)[] spots)
    {
        // The builder runs anew on each Instantiate. Every call gives a fresh map root with spots
        // named Spot1, Spot2 and so on in the given order. It also calls each spot's builder
        // again, so every instance gets a new special encounter, while ?. leaves the override null
        // where no builder is given.
        var map = new PackedScene(() =>
        {
            var root = New<Node2D>(mapName);
            for (int i = 0; i < spots.Length; i++)
            {
                var spot = New<CreatureSpot>("Spot" + (i + 1), root);
                spot.Position = spots[i].at;
                Export(spot, "pingAnim", New<AnimatedSprite2D>("Signal", spot), "dot", New<Sprite2D>("Dot", spot),
                    "encounterFile", spots[i].file, "encounterOverride", spots[i].special?.Invoke());
            }
            return root;
        });
        var dest = new DestinationData();
        Export(dest, "name", name, "description", description, "destScene", map);
        return dest;
    }

    /// <summary>
    /// T needs a parameterless constructor. The pairs then set the subclass's fields by name.
    /// </summary>
    static T Special<T>(params object[] values) where T : Encounter, new()
    {
        var encounter = new T();
        Export(encounter, values);
        return encounter;
    }

    /// <summary>
    /// With no parent the node is left detached, as each map root is.
    /// </summary>
    static T New<T>(string name, Node parent = null) where T : Node, new()
    {
        var node = new T { Name = name };
        parent?.AddChild(node);
        return node;
    }

    /// <summary>
    /// Sets exported values from name and value pairs, as a scene file does.
    /// </summary>
    static void Export(GodotObject target, params object[] values)
    {
        // An odd count of values throws IndexOutOfRangeException at the last name. An unknown name
        // is only reported through GD.PushError, and a value of the wrong type makes the
        // reflection setter throw.
        for (int i = 0; i < values.Length; i += 2)
            target.Set((string)values[i], values[i + 1]);
    }
}

/*
 * Switches screens by detaching one child node and attaching another, keeping the interstellar,
 * local navigation and encounter screens in exported fields so detached screens stay reachable.
 * After _Ready only the interstellar screen remains attached. Each transition detaches the current
 * screen, attaches the next one, then gives it its destination or encounter.
 */
using Godot;
using Astrozoology.Resources;

namespace Astrozoology.Scripts;

[GlobalClass]
public partial class GameManager : Node2D {
	[Export]
	private InterstellarManager interstellarManager;
	[Export]
	private LocalNavScreen localNavScreen;
	[Export]
	private EncounterManager encounterManager;
	[Export]
	private PanelButton exitButton;

	public static GameManager Instance { get; private set; }

	public int playerScore = 0;

	public override void _Ready() {
		base._Ready();
		Instance = this;
		RemoveChild(localNavScreen);
		RemoveChild(encounterManager);
		exitButton.ButtonPressed += ExitGame;
	}

	public void JumpToWarp() {
		RemoveChild(localNavScreen);
		AddChild(interstellarManager);
		interstellarManager.TryOutro();
	}

	public void EnterArea(DestinationData dest) {
		RemoveChild(interstellarManager);
		AddChild(localNavScreen);
		localNavScreen.LoadDest(dest);
	}

	public void LeaveEncounter() {
		RemoveChild(encounterManager);
		AddChild(localNavScreen);
	}

	public void StartEncounter(string fileName) {
		RemoveChild(localNavScreen);
		AddChild(encounterManager);
		encounterManager.StartEncounter(fileName);
	}

	public void StartEncounter(Encounter encounter) {
		RemoveChild(localNavScreen);
		AddChild(encounterManager);
		encounterManager.StartEncounter(encounter);
	}

	private void ExitGame() {
		// Sends the window-close notification through the whole tree before quitting, so nodes
		// handle this exit as they would a window close.
		GetTree().Root.PropagateNotification((int)NotificationWMCloseRequest);
		GetTree().Quit();
	}
}

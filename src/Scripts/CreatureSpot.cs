using Godot;
using Astrozoology.Resources;
using System.Collections.Generic;
namespace Astrozoology.Scripts;

/// <summary>
/// A point in space. The player can swoop by such a spot to engage in a zoology encounter.
/// </summary>
[GlobalClass]
public partial class CreatureSpot : Node2D
{
	[Export]
	private AnimatedSprite2D pingAnim;
	[Export]
	private Sprite2D dot;
	
	// The encounter file to pull creature data from
	[Export]
	public string encounterFile;

	// A specific hardcoded encounter to load, if we've got one
	[Export]
	private Encounter encounterOverride;

	private bool revealed = false;
	private bool approached = false;
	
	/// <summary>
	/// Shared by every spot in the tree; entries are added on entering and removed on leaving, so
	/// queries only see live spots.
	/// </summary>
	private static List<CreatureSpot> currentSpots = [];

	public override void _Ready()
	{
		base._Ready();
		dot.Visible = false;
	}

	public override void _EnterTree()
	{
		base._EnterTree();
		currentSpots.Add(this);
	}

	public override void _ExitTree()
	{
		base._ExitTree();
		currentSpots.Remove(this);
	}

	/// <summary>
	/// Display pings on all undiscovered creature spots.
	/// </summary>
	public static void PingAll()
	{
		foreach (var spot in currentSpots)
		{
			// Approached spots no longer ping, but revealed ones still do.
			if (!spot.approached) spot.pingAnim.Play("default");
		}
	}

	/// <summary>
	/// Get a list of all current spots in the radius around pos.
	/// Useful for getting all spots in pinging range of the player.
	/// </summary>
	/// <param name="pos">The position to check.</param>
	/// <param name="range">The max range that a spot can still pop up from.</param>
	/// <returns>All current spots in range.</returns>
	public static List<CreatureSpot> GetSpotsInRange(Vector2 pos, float range)
	{
		var res = new List<CreatureSpot>();
		foreach (var spot in currentSpots)
		{
			// Inclusive: a spot exactly at the range distance counts.
			if (spot.GlobalPosition.DistanceTo(pos) <= range) res.Add(spot);
		}
		return res;
	}
	
	/// <summary>
	/// Gets the closest approachable creature spot to a given position.
	/// </summary>
	/// <param name="pos">The position to check.</param>
	/// <returns>A creature spot, or null is there are no approachables.</returns>
	public static CreatureSpot GetClosestApproachable(Vector2 pos)
	{
		CreatureSpot closest = null;
		// Starting bound of one billion; a spot farther than that is never returned.
		float minDist = 1_000_000_000;
		foreach (var spot in currentSpots)
		{
			if (spot.CanApproach())
			{
				// Strict less-than keeps the earlier spot in the list when two are equally close.
				if (spot.GlobalPosition.DistanceTo(pos) < minDist)
				{
					closest = spot;
					minDist = spot.GlobalPosition.DistanceTo(pos);
				}
			}
		}
		return closest;
	}

	/// <summary>
	/// Reveal the creature spot to the player.
	/// </summary>
	public void Reveal()
	{
		// An approached spot stays hidden for good, so a later reveal cannot show its dot again.
		if (approached) return;

		revealed = true;
		dot.Visible = true;
	}

	/// <summary>
	/// Approach the creature spot.
	/// </summary>
	public void Approach()
	{
		// Guards against approaching twice or before reveal, which would start a second encounter.
		if (!CanApproach()) return;

		approached = true;
		dot.Visible = false;
		

		// Testing shortcut
		if (encounterOverride == null)
		{
			GameManager.Instance.StartEncounter(encounterFile);
		}
		else
		{
			GameManager.Instance.StartEncounter(encounterOverride);
		}
	}
	
	/// <summary>
	/// Check if the creature spot can be approached by the player.
	/// <returns>True if the spot has been revealed and not yet approahced.
	/// False if it has been fully approached or not revealed at all.</returns>
	/// </summary>
	public bool CanApproach()
	{
		return revealed && !approached;
	}
}

/*
 * Acts as a scene-wide audio hub. _Ready stores the node in a static Instance, and callers such as
 * the rover start, stop or fire its three exported players through it.
 */
using Godot;

namespace Astrozoology.Scripts;

[GlobalClass]
public partial class SoundManager : Node
{
    [Export] AudioStreamPlayer roverAudio;
    [Export] AudioStreamPlayer roverTurnAudio;
    [Export] AudioStreamPlayer pingAudio;

    /// <summary>
    /// This is null until _Ready runs, so any call made through it earlier fails.
    /// </summary>
    public static SoundManager Instance { get; private set; }

	public override void _Ready()
	{
        base._Ready();

        Instance = this;
	}

    public void StartRoverAudio() =>
        roverAudio.Play();

    public void StopRoverAudio() =>
        roverAudio.Stop();

    public void StartRoverTurnAudio() =>
        roverTurnAudio.Play();

    public void StopRoverTurnAudio() =>
        roverTurnAudio.Stop();

    public void PlayPing() =>
        pingAudio.Play();
}

/*
 * Sets up a rat encounter that can fall asleep. Initialization reads the awake experiment file
 * through the base reader, then a fall-asleep response block from the same file. Any movement
 * response makes the rat alert. The first WAIT experiment while alert loads the asleep file's data
 * and returns the stored fall-asleep response.
 */
using Godot;
using System;
using Astrozoology.Scripts;

namespace Astrozoology.Resources;

[GlobalClass]
public partial class RatEncounter : Encounter
{
    [Export] private string awakeFilePath;
    [Export] private string asleepFilePath;
    /// <summary>
    /// Built in DoExtraInit from the block after the awake data; stays null if the awake file
    /// cannot be opened.
    /// </summary>
    private ExperimentResponse fallAsleepResponse;
    private bool alert = false;
    /// <summary>
    /// Never cleared, so the switch to asleep data happens at most once.
    /// </summary>
    private bool asleep = false;
    
    public override void DoExtraInit()
    {
        using FileAccess awakeExperimentFile = FileAccess.Open(awakeFilePath, FileAccess.ModeFlags.Read);
        if (awakeExperimentFile == null)
        {
            GD.PushError("Encounter could not access file " + awakeFilePath);
            return;
        }
        
        // ReadFile must run first so that the file cursor sits at the fall-asleep block.
        ReadFile(awakeExperimentFile);
        
        // Fall-asleep block: "$"-separated lines, an integer point count, then a line that is
        // "fail" for a failed response.
        string[] lines = awakeExperimentFile.GetCsvLine("$"); 
        int points = int.Parse(awakeExperimentFile.GetLine());
        bool fail = awakeExperimentFile.GetLine().Equals("fail");
        fallAsleepResponse = new ExperimentResponse(lines, points, fail);
    }
    
    public override ExperimentResponse GetMovementResponse(EncounterManager.DISTANCE startDist, EncounterManager.DISTANCE endDist)
    {
        alert = true;
        return base.GetMovementResponse(startDist, endDist);
    }
    
    public override ExperimentResponse GetExperimentResponse(EXPERIMENTS experiment, EncounterManager.DISTANCE distance)
    {
        if (alert && !asleep && experiment == EXPERIMENTS.WAIT)
        {
            // Set before the open, so a failed open still leaves the rat asleep and gives the base
            // response instead.
            asleep = true;
            using FileAccess asleepExperimentFile = FileAccess.Open(asleepFilePath, FileAccess.ModeFlags.Read);
            if (asleepExperimentFile == null)
            {
                GD.PushError("Encounter could not access file " + asleepFilePath);
                return base.GetExperimentResponse(experiment, distance);
            }
        
            ReadFile(asleepExperimentFile);
            return fallAsleepResponse;
        }
        
        return base.GetExperimentResponse(experiment, distance);
    }

}

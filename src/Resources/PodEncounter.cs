using Astrozoology.Scripts;
using Godot;
using Godot.Collections;
using System;

namespace Astrozoology.Resources
{
    [GlobalClass]
    public partial class PodEncounter : Encounter
    {
        [Export]
        string intactFilePath;
        [Export]
        string poppedFilePath;
        ExperimentResponse popResponse;
        /// <summary>
        /// Primed is set on reaching CLOSE; disarmed is set once, on the first CLOSE to MEDIUM move
        /// after priming, and both never clear.
        /// </summary>
        bool popPrimed = false;
        bool popDisarmed = false;

        /// <summary>
        /// Reads intactFilePath rather than the constructor path, so responses stay empty until
        /// this runs.
        /// </summary>
        public override void DoExtraInit()
        {
            using var file = FileAccess.Open(intactFilePath, FileAccess.ModeFlags.Read);
            if (file == null)
            {
                GD.PushError("Encounter could not access file " + intactFilePath);
                return;
            }
            // do encounter read as usual
            ReadFile(file);

            // set the pop response
            string[] lines = file.GetCsvLine("$");
            // The pop response follows the fourteen regular entries and uses the same three-line
            // layout.
            int points = int.Parse(file.GetLine());
            bool fail = file.GetLine().Equals("fail");
            popResponse = new ExperimentResponse(lines, points, fail);
        }

        // before per usual, do a check: if a player jumps on the pod, switch to the popped state
        public override ExperimentResponse GetMovementResponse(EncounterManager.DISTANCE startDist,
            EncounterManager.DISTANCE endDist)
        {
            // if pod hasn't been popped and it's just been primed, players are jumping on the pod
            if (!popDisarmed && popPrimed && startDist == EncounterManager.DISTANCE.CLOSE && endDist == EncounterManager.DISTANCE.MEDIUM)
            {
                // disarm the poddie without messing up responses
                popDisarmed = true;
                
                // setup new responses with popped state paths now that pod is open
                using var file = FileAccess.Open(poppedFilePath, FileAccess.ModeFlags.Read);
                if (file == null)
                {
                    GD.PushError("Encounter could not access file " + poppedFilePath);
                    // The flag is already set, so a failed open is never retried and the previous
                    // responses stay in use.
                    return base.GetMovementResponse(startDist, endDist);
                }
                // do encounter read as usual
                ReadFile(file);
                // don't have to set pop points bc there's no reexperimenting after it would be popped
            }
            // Run the base if the check fails
            if (endDist == EncounterManager.DISTANCE.CLOSE)
                // after the low-threshold movemnet, pod is primed
                popPrimed = true;
            // The popped move still gets its answer from the newly loaded responses.
            return base.GetMovementResponse(startDist, endDist);
        }

        // overwrite experiment behavior to override when players put their hands on the pod
        public override ExperimentResponse GetExperimentResponse(EXPERIMENTS experiment, EncounterManager.DISTANCE distance)
        {
            // if pod is primed but haven't been disarmed, players are instead feeling around the sphere
            if (popPrimed && !popDisarmed)
                return popResponse;
            // Between priming and disarming, every experiment returns popResponse regardless of
            // type or distance.
            return base.GetExperimentResponse(experiment, distance);
        }
    }
}

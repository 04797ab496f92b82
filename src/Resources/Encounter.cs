using Astrozoology.Scripts;
using Godot;
using Godot.Collections;
using System;

namespace Astrozoology.Resources
{
    /**
     * Structure:
     * Include a base Intro dialogue with $-delimited lines
     *  These lines then lead to a more specific chain based on player experiment. Order:
     *  
     * move in medium
     * move to close
     * move away from medium
     * move to far
     * look from far
     * look from medium
     * look up close
     * listen from far
     * listen from medium
     * listen up close
     * wait (response is same regardless of distance)
     * env (responds to environment, also same regardless)
     * scan
     * sample/extract
     */

    [GlobalClass]
    public partial class Encounter : Resource
    {
        // this object's own dialogue at start of encounter.
        public DialogueChain introDialogue;
        /// <summary>
        /// Indexed by RESPONSETYPES, so slots fill in the order the file lists them; a missing file
        /// leaves every slot null.
        /// </summary>
        ExperimentResponse[] responses = new ExperimentResponse[(int)RESPONSETYPES.RESPONSE_NUM];
        public enum EXPERIMENTS { LOOK, LISTEN, WAIT, ENV, SCAN, SAMPLE };
        private enum RESPONSETYPES
        {
            /// <summary>
            /// Values double as array indices and file order; reordering them changes which text
            /// answers which action.
            /// </summary>
            MOVEIN_MED = 0, MOVE_CLOSE, MOVEOUT_MED, MOVE_FAR,
            LOOKFAR, LOOKMED, LOOKCLOSE, LISTENFAR, LISTENMED,
            /// <summary>
            /// RESPONSE_NUM is the count, not a response, and must stay last.
            /// </summary>
            LISTENCLOSE, WAIT, ENV, SCAN, SAMPLE, RESPONSE_NUM
        }

        // default constructor
        public Encounter() { }

        // build a larger object from file path
        public Encounter(string filePath)
        {
            // Open file
            using var file = FileAccess.Open(filePath, FileAccess.ModeFlags.Read);
            if (file == null)
            {
                GD.PushError("Encounter could not access file " + filePath);
                // Returning leaves introDialogue and all responses null, so later lookups hand
                // back null.
                return;
            }
            ReadFile(file);
        }

        // read the file and amend necessary components of object
        protected virtual void ReadFile(FileAccess file)
        {
            // intro line from csv
            introDialogue = new DialogueChain(file.GetCsvLine("$"));

            // parse one entry per response type
            for (int i = 0; i < (int)RESPONSETYPES.RESPONSE_NUM; i++)
            {
                // read responses and create new response object
                string[] lines = file.GetCsvLine("$");
                // Each entry is three reads: a $-delimited line of dialogue, a line that must
                // parse as an int (int.Parse throws otherwise), then a flag line.
                int points = int.Parse(file.GetLine());
                // Only the exact text "fail" marks a failure; any other line, including an empty
                // one, is a success.
                bool fail = file.GetLine().Equals("fail");
                responses[i] = new ExperimentResponse(lines, points, fail);
            }
        }

        // any initial set
        public virtual void DoExtraInit() { }

        // get the proper response to the player's movement.
        public virtual ExperimentResponse GetMovementResponse(EncounterManager.DISTANCE startDist,
            EncounterManager.DISTANCE endDist)
        {
            // moved away
            if (endDist == EncounterManager.DISTANCE.FAR)
                return responses[(int)RESPONSETYPES.MOVE_FAR];
            // moved closer
            if (endDist == EncounterManager.DISTANCE.CLOSE)
                return responses[(int)RESPONSETYPES.MOVE_CLOSE];
            // moved away, but not far away
            if (startDist == EncounterManager.DISTANCE.CLOSE)
                return responses[(int)RESPONSETYPES.MOVEOUT_MED];
            // moved closer, but not that close
            return responses[(int)RESPONSETYPES.MOVEIN_MED];
        }

        // get response to the player's experiment based on their distance.
        public virtual ExperimentResponse GetExperimentResponse(EXPERIMENTS experiment, EncounterManager.DISTANCE distance)
        {
            // Only LOOK and LISTEN depend on distance; any distance other than FAR or MEDIUM falls
            // to the close response.
            switch (experiment)
            {
                case EXPERIMENTS.LOOK:
                    if (distance == EncounterManager.DISTANCE.FAR)
                        return responses[(int)RESPONSETYPES.LOOKFAR];
                    if (distance == EncounterManager.DISTANCE.MEDIUM)
                        return responses[(int)RESPONSETYPES.LOOKMED];
                    return responses[(int)RESPONSETYPES.LOOKCLOSE];
                case EXPERIMENTS.LISTEN:
                    if (distance == EncounterManager.DISTANCE.FAR)
                        return responses[(int)RESPONSETYPES.LISTENFAR];
                    if (distance == EncounterManager.DISTANCE.MEDIUM)
                        return responses[(int)RESPONSETYPES.LISTENMED];
                    return responses[(int)RESPONSETYPES.LISTENCLOSE];
                case EXPERIMENTS.WAIT:
                    return responses[(int)RESPONSETYPES.WAIT];
                case EXPERIMENTS.ENV:
                    return responses[(int)RESPONSETYPES.ENV];
                case EXPERIMENTS.SCAN:
                    return responses[(int)RESPONSETYPES.SCAN];
                // SAMPLE and any unlisted experiment value both read the last slot.
                default:
                    return responses[(int)RESPONSETYPES.SAMPLE];
            }
        }
    }
}

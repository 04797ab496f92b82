using Godot;
using System;
using Astrozoology.Resources;
using System.Linq;
using System.Collections.Generic;

namespace Astrozoology.Scripts
{
    /// <summary>
    /// Manages the first scene of the game.
    /// Maintains destination data.
    /// Manages intersystem dialogue to bootstrap the game.
    /// </summary>
    [GlobalClass]
    public partial class InterstellarManager : Node2D
    {
        /// <summary>
        /// Label that displays dialogue.
        /// </summary>
        [Export]
        private Label dialogueLabel;

        /// <summary>
        /// Button for advancing dialogue.
        /// </summary>
        [Export]
        private PanelButton nextButton;

        /// <summary>
        /// Lines to be spoken at the beginning of the game.
        /// </summary>
        [Export]
        private string[] introLines;

        /// <summary>
        /// Lines to be spoken at the end of the game.
        /// </summary>
        [Export]
        private string[] outroLines;

        /// <summary>
        /// The selectable destination nodes.
        /// </summary>
        [Export]
        private DestinationOption[] options;

        /// <summary>
        /// Fill this list with all destination data assets!!!!!
        /// </summary>
        [Export]
        private DestinationData[] destinations;

        [Export]
        private DestinationData tutorialDestination;

        /// <summary>
        /// List of destinations for this playthrough.
        /// </summary>
        private List<DestinationData> destList = new List<DestinationData>();

        private DialogueChain curChain;

        private bool doneTutorial;

        /// <summary>
        /// Fill destList with chosen destinations.
        /// Start intro dialogue.
        /// </summary>
        public override void _Ready()
        {
            base._Ready();
            nextButton.ButtonPressed += AdvanceDialogue;

            foreach (DestinationData dest in destinations)
                destList.Add(dest);
            // The inspector array is copied into destList, which shrinks as destinations are
            // visited; only destList is read after this point.
            destinations = null;

            foreach (DestinationOption opt in options)
            {
                opt.OptionMoused += OptionMoused;
                opt.OptionUnmoused += OptionUnmoused;
                opt.OptionClicked += OptionSelected;
                // Options stay unclickable until the intro chain runs out, when AdvanceDialogue
                // enables them.
                opt.disabled = true;
            }

            curChain = new DialogueChain(introLines);
            // Called once here so the first intro line shows without a button press.
            AdvanceDialogue();
        }

        /// <summary>
        /// Label a moused destination.
        /// </summary>
        /// <param name="dest"></param>
        private void OptionMoused(DestinationData dest)
        {
            dialogueLabel.Text = dest.description;
        }

        /// <summary>
        /// Stop labeling a destination.
        /// </summary>
        private void OptionUnmoused()
        {
            dialogueLabel.Text = "";
        }

        /// <summary>
        /// Go to the selected destination.
        /// </summary>
        /// <param name="dest"></param>
        private void OptionSelected(DestinationData dest)
        {
            // if we've done the tutorial then we have two choices.
            if(doneTutorial)
            {
                // The tutorial is never added to destList, so it is removed only for real
                // destinations; an empty destList is what lets TryOutro play the outro.
                destList.Remove(dest);
                AssignDestinations();
                GameManager.Instance.EnterArea(dest);
            }
            else
            {
                // Must be set before AssignDestinations so the options switch from the tutorial to
                // the destList entries.
                doneTutorial = true;
                AssignDestinations();
                GameManager.Instance.EnterArea(dest);
            }
        }

        /// <summary>
        /// Move to the next dialogue,
        /// Or, when the dialogue ends:
        ///   Open all destinations
        ///   Hide next button
        ///   Restore label color
        /// </summary>
        private void AdvanceDialogue()
        {
            string nextLine = curChain.GetNextLine();
            if (nextLine == null)
            {
                // A null line ends the chain; this branch also runs at the end of the outro.
                AssignDestinations();
                dialogueLabel.Text = "";
                nextButton.Disable();

                // unsure how this might break if madison speaks then the others speak after without
                // the font_color being reset.
                if (dialogueLabel.HasThemeColorOverride("font_color"))
                    dialogueLabel.RemoveThemeColorOverride("font_color");

                foreach (DestinationOption option in options)
                    option.disabled = false;
            }
            else
            {
                dialogueLabel.Text = nextLine;
                // Lines opening with a curly quote are shown in madisonColor; any other line
                // clears the override. An empty string would throw here.
                if (nextLine[0] == '“')
                {
                    if (!dialogueLabel.HasThemeColorOverride("font_color"))
                        dialogueLabel.AddThemeColorOverride("font_color", EncounterManager.madisonColor);
                }
                else
                {
                    if (dialogueLabel.HasThemeColorOverride("font_color"))
                    {                    
                        dialogueLabel.RemoveThemeColorOverride("font_color");
                    }
                }
            }
        }


        // -- ENDGAME STUFF below here -- //


        /// <summary>
        /// If we've been to every destination:
        ///   Play endgame dialogue
        /// </summary>
        public void TryOutro()
        {
            if (destList.Count <= 0)
            {
                // Overwrites the last outro line in place, so the exported array must hold at
                // least one line.
                outroLines[^1] = $"(Oh, and by the way, you got {GameManager.Instance.playerScore}/170 science points.)";
                curChain = new DialogueChain(outroLines);
                nextButton.Enable();
                AdvanceDialogue();
            }
        }

        private void AssignDestinations()
        {
            if (!doneTutorial)
            {
                // Only the first option is assigned before the tutorial; the others keep whatever
                // they held.
                options[0].AssignDest(tutorialDestination);
            }
            else
            {
                // Options beyond the remaining destination count get null, e.g. three options and
                // one destination left gives one filled option and two null ones.
                for (int i = 0; i < options.Length; i++)
                {
                    if (i < destList.Count)
                    {
                        options[i].AssignDest(destList[i]);
                    }
                    else
                    {
                        options[i].AssignDest(null);
                    }
                }
            }
        }
    }
}

using Astrozoology.Scripts;
using Godot;

namespace Astrozoology.Resources
{
    [GlobalClass]
    public partial class ExperimentResponse : Resource
    {
        [Export]
        public bool isFailure
        {
            get;
            private set;
        }
        public DialogueChain chain
        {
            get;
            private set;
        }
        /// <summary>
        /// Defaults to 1 only for responses built without the parameterised constructor.
        /// </summary>
        [Export]
        int points = 1;

        // default constructor
        public ExperimentResponse() { }

        // construct with internal values
        public ExperimentResponse(string[] lines, int points, bool isFailure)
        {
            chain = new DialogueChain(lines);
            this.points = points;
            this.isFailure = isFailure;
        }

        // return the number of points, since it's now claimed, reset it so it can't be claimed
        public int ClaimPoints()
        {
            // Points pay out once: a second claim on the same response returns 0.
            int temp = points;
            points = 0;
            return temp;
        }
    }


}

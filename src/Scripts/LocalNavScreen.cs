using Godot;
using Astrozoology.Resources;

namespace Astrozoology.Scripts
{
    /// <summary>
    /// Manages general scene changes during local exploration.
    /// </summary>
    [GlobalClass]
    public partial class LocalNavScreen : Node2D
    {
        /// <summary>
        /// Button that exits this destination.
        /// </summary>
        [Export]
        private PanelButton leaveButton;

        /// <summary>
        /// Local exploration player character.
        /// </summary>
        [Export]
        private PlayerRover rover;

        /// <summary>
        /// The current map.
        /// </summary>
        private Node2D map;

        /// <summary>
        /// Self explanatory.
        /// </summary>
        public override void _Ready()
        {
            base._Ready();
            leaveButton.ButtonPressed += LeaveDest;
        }

        /// <summary>
        /// Discard the current map.
        /// Instantiate a new map based on the selected destination asset.
        /// Add the new map to the game.
        /// </summary>
        /// <param name="dest"></param>
        public void LoadDest(DestinationData dest)
        {
            // Resets the rover to the origin facing angle 0 so each map starts from the same pose.
            rover.Position = Vector2.Zero;
            rover.Rotation = 0;

            // QueueFree removes the old map at the end of the frame, so for that frame both maps
            // are children of this node.
            if (map != null) map.QueueFree();
            map = dest.destScene.Instantiate<Node2D>();
            AddChild(map);
        }

        /// <summary>
        /// Return to interstellar space.
        /// </summary>
        public void LeaveDest()
        {
            // The map is left in place here; it is only discarded when the next LoadDest call
            // runs.
            GameManager.Instance.JumpToWarp();
        }
    }
}

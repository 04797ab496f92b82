/*
 * Editor-configurable Godot resource holding a destination's name, description text and associated
 * packed scene.
 */
using Astrozoology.Scripts;
using Godot;
using Godot.Collections;

namespace Astrozoology.Resources
{
    [GlobalClass]
    public partial class DestinationData : Resource
    {
        [Export]
        public string name;
        /// <summary>
        /// MultilineText makes the inspector show a multi-line text box for this field.
        /// </summary>
        [Export(PropertyHint.MultilineText)]
        public string description;

        [Export]
        public PackedScene destScene;
    }
}

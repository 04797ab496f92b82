// Stand-in for the Godot engine's running part: the frames, a pointer driven by lines of text
// (the stand-in for the mouse) and a picture printed as text (the stand-in for the renderer).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Godot
{
    public class SceneTree
    {
        const double FrameTime = 1.0 / 60;

        internal readonly List<Node> queued = new();
        internal Node hovered;
        bool quitting;
        TextWriter output = Console.Out;

        public Window Root { get; } = new() { Name = "root" };

        public SceneTree() => Root.Enter(this);

        public void Quit() => quitting = true;

        /// <summary>
        /// Runs the game on commands, one a line: hover NAME, press NAME, release, click NAME,
        /// wait SECONDS, show, quit. Each command is followed by a frame, as input comes between
        /// frames.
        /// </summary>
        public void Run(TextReader input, TextWriter output = null)
        {
            this.output = output ?? Console.Out;
            Draw();
            string line;
            while (!quitting && (line = input.ReadLine()) != null)
            {
                string[] words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
                string arg = words.Length > 1 ? words[1] : "";
                switch (words.Length > 0 ? words[0] : "")
                {
                    case "": continue;
                    case "quit": return;
                    case "hover": Hover(arg); break;
                    case "press": if (Hover(arg)) Send(true); break;
                    case "release": Send(false); break;
                    case "click": if (Hover(arg)) { Send(true); Send(false); } break;
                    case "show": Show(Root, ""); break;
                    case "wait":
                        // Unlike Godot's real-time frames, time here moves only on commands. For
                        // example, wait 1.5 gives 90 steps: this loop runs 89 frames and the
                        // command's own frame makes 90, each of 1/60 s.
                        for (int i = (int)Math.Round(double.Parse(arg, CultureInfo.InvariantCulture) / FrameTime); i > 1 && !quitting; i--)
                            Frame();
                        break;
                    default: this.output.WriteLine($"unknown command: {line}"); break;
                }
                if (!quitting) Frame();
            }
        }

        void Frame()
        {
            var nodes = InTree(Root, new List<Node>());
            // Unlike Godot, which runs a frame's physics steps before its process step, this stub
            // runs _Process first and exactly one physics step per frame.
            foreach (var node in nodes)
                if (node.IsInsideTree()) node._Process(FrameTime);
            foreach (var node in nodes)
                if (node.IsInsideTree()) node._PhysicsProcess(FrameTime);
            foreach (var node in nodes)
                if (node is AnimatedSprite2D sprite && node.IsInsideTree()) sprite.Advance(FrameTime);
            // Unlike Godot, which frees queued nodes, this stub only detaches them from their
            // parents.
            foreach (var node in queued)
                node.parent?.RemoveChild(node);
            queued.Clear();
            Draw();
        }

        static List<Node> InTree(Node node, List<Node> nodes)
        {
            nodes.Add(node);
            foreach (var child in node.GetChildren())
                InTree(child, nodes);
            return nodes;
        }

        /// <summary>
        /// Prints each label in the tree whose text changed, marked when it has a font colour.
        /// </summary>
        void Draw()
        {
            foreach (var node in InTree(Root, new List<Node>()))
            {
                if (node is not Label { changed: true } label) continue;
                label.changed = false;
                string colour = label.HasThemeColorOverride("font_color") ? " (coloured)" : "";
                output.WriteLine($"{label.Name}{colour}: {label.Text}");
            }
        }

        bool Hover(string name)
        {
            var node = InTree(Root, new List<Node>()).Find(n => n.Name == name);
            if (node == null)
                output.WriteLine($"no node named {name}");
            else if (node != hovered)
                MovePointer(node);
            return node != null;
        }

        internal void MovePointer(Node node)
        {
            if (hovered is CollisionObject2D left) left._MouseExit();
            else if (hovered is Control { MouseFilter: not Control.MouseFilterEnum.Ignore } leftControl) leftControl.Hover(false);
            hovered = node;
            if (node is CollisionObject2D entered) entered._MouseEnter();
            else if (node is Control { MouseFilter: not Control.MouseFilterEnum.Ignore } enteredControl) enteredControl.Hover(true);
        }

        void Send(bool pressed)
        {
            if (hovered?.IsInsideTree() != true) return;
            var e = new InputEventAction { Action = "lclick", Pressed = pressed };
            // Unlike Godot, the event reaches only the hovered node: a Control set to Pass does
            // not hand it on to its parent.
            if (hovered is CollisionObject2D area) area._InputEvent(Root, e, 0);
            else if (hovered is Control { MouseFilter: not Control.MouseFilterEnum.Ignore } control) control._GuiInput(e);
        }

        void Show(Node node, string parentPath)
        {
            if (node is CanvasItem { Visible: false }) return;
            string path = parentPath + "/" + node.Name;
            var line = new StringBuilder(path);
            if (node is Node2D node2D)
                line.Append(FormattableString.Invariant($" at {node2D.Position} rotation {node2D.Rotation:0.##}"));
            if (node is CanvasItem item && item.Modulate != new Color(1, 1, 1, 1))
                line.Append($" modulate {item.Modulate}");
            if (node is Label label)
                line.Append($" \"{label.Text}\"");
            if (node is AudioStreamPlayer player)
                line.Append(player.Playing ? " playing" : " stopped");
            if (node is AnimatedSprite2D sprite)
                line.Append(sprite.IsPlaying() ? " playing" : " stopped");
            output.WriteLine(line);
            foreach (var child in node.GetChildren())
                Show(child, path);
        }
    }
}

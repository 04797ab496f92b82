// Stand-in for the Godot engine: the node types and input events that the game uses, holding
// only the members that it calls.
using System;
using System.Collections.Generic;

namespace Godot
{
    public class CanvasItem : Node
    {
        public bool Visible { get; set; } = true;
        public Color Modulate { get; set; } = new(1, 1, 1, 1);
    }

    public class Node2D : CanvasItem
    {
        public Vector2 Position { get; set; }
        public float Rotation { get; set; }

        public Transform2D Transform =>
            new(new(MathF.Cos(Rotation), MathF.Sin(Rotation)), new(-MathF.Sin(Rotation), MathF.Cos(Rotation)), Position);

        float GlobalRotation => Rotation + (parent is Node2D p ? p.GlobalRotation : 0);

        /// <summary>
        /// Through the parents' positions and rotations.
        /// </summary>
        public Vector2 GlobalPosition
        {
            get => parent is Node2D p ? p.GlobalPosition + Rotate(Position, p.GlobalRotation) : Position;
            set => Position = parent is Node2D p ? Rotate(value - p.GlobalPosition, -p.GlobalRotation) : value;
        }

        static Vector2 Rotate(Vector2 v, float angle) =>
            new(v.X * MathF.Cos(angle) - v.Y * MathF.Sin(angle), v.X * MathF.Sin(angle) + v.Y * MathF.Cos(angle));
    }

    public class Sprite2D : Node2D { }

    public class AnimatedSprite2D : Node2D
    {
        /// <summary>
        /// Every animation runs one second of frames.
        /// </summary>
        const double Length = 1;
        double playedFor = -1;

        public event Action AnimationFinished;

        /// <summary>
        /// The animation name is ignored. Unlike Godot, where frames and speed come from the
        /// SpriteFrames, every animation here lasts one second and then raises AnimationFinished.
        /// </summary>
        public void Play(string name = "")
        {
            if (!IsPlaying()) playedFor = 0;
        }

        public void Stop() => playedFor = -1;

        public bool IsPlaying() => playedFor >= 0;

        internal void Advance(double delta)
        {
            if (!IsPlaying()) return;
            playedFor += delta;
            if (playedFor < Length - 1e-9) return;
            Stop();
            AnimationFinished?.Invoke();
        }
    }

    public class CollisionObject2D : Node2D
    {
        public virtual void _InputEvent(Viewport viewport, InputEvent e, int shapeIdx) { }
        public virtual void _MouseEnter() { }
        public virtual void _MouseExit() { }
    }

    public class Area2D : CollisionObject2D { }

    public class Control : CanvasItem
    {
        public enum MouseFilterEnum { Stop, Pass, Ignore }

        readonly Dictionary<string, Color> colorOverrides = new();

        public MouseFilterEnum MouseFilter { get; set; } = MouseFilterEnum.Stop;

        public event Action MouseEntered;
        public event Action MouseExited;

        internal void Hover(bool entered) => (entered ? MouseEntered : MouseExited)?.Invoke();

        public virtual void _GuiInput(InputEvent e) { }

        public void AddThemeColorOverride(string name, Color color) => colorOverrides[name] = color;
        public bool HasThemeColorOverride(string name) => colorOverrides.ContainsKey(name);
        public void RemoveThemeColorOverride(string name) => colorOverrides.Remove(name);
    }

    public class Label : Control
    {
        string text = "";
        internal bool changed;

        public Label() => MouseFilter = MouseFilterEnum.Ignore;

        public string Text
        {
            get => text;
            set { changed |= text != value; text = value; }
        }
    }

    public class AudioStreamPlayer : Node
    {
        public bool Playing { get; private set; }
        /// <summary>
        /// Unlike Godot, which stops playing when its stream ends and needs a stream to play at
        /// all, this stub stays playing until Stop.
        /// </summary>
        public void Play(float fromPosition = 0) => Playing = true;
        public void Stop() => Playing = false;
    }

    public class Viewport : Node { }

    public class Window : Viewport { }

    public class InputEvent : Resource
    {
        public virtual bool IsActionPressed(string action) => false;
        public virtual bool IsActionReleased(string action) => false;
    }

    public class InputEventAction : InputEvent
    {
        public string Action { get; set; }
        public bool Pressed { get; set; }
        public override bool IsActionPressed(string action) => Pressed && action == Action;
        public override bool IsActionReleased(string action) => !Pressed && action == Action;
    }
}

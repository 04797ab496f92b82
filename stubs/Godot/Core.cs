// Stand-in for the Godot engine: objects and signals, the node tree, resources, files and the
// small math types, holding only the members that the game calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Godot.Collections
{
    public class Array<T> : List<T>
    {
        public Array(IEnumerable<T> items) : base(items) { }
    }
}

namespace Godot
{
    [AttributeUsage(AttributeTargets.Class)]
    public class GlobalClassAttribute : Attribute { }

    public enum PropertyHint { None, MultilineText }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class ExportAttribute : Attribute
    {
        public ExportAttribute(PropertyHint hint = PropertyHint.None, string hintString = "") { }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class ExportGroupAttribute : Attribute
    {
        public ExportGroupAttribute(string name, string prefix = "") { }
    }

    [AttributeUsage(AttributeTargets.Delegate)]
    public class SignalAttribute : Attribute { }

    public class GodotObject : IDisposable
    {
        readonly Dictionary<string, List<Delegate>> connections = new();

        public void Connect(string signal, Delegate handler)
        {
            if (!connections.TryGetValue(signal, out var handlers))
                connections[signal] = handlers = new List<Delegate>();
            handlers.Add(handler);
        }

        public void Disconnect(string signal, Delegate handler)
        {
            if (connections.TryGetValue(signal, out var handlers))
                handlers.Remove(handler);
        }

        public void EmitSignal(string signal, params object[] args)
        {
            if (connections.TryGetValue(signal, out var handlers))
                foreach (var handler in handlers.ToArray())
                    handler.DynamicInvoke(args);
        }

        /// <summary>
        /// Sets a field or property by name, of any access, as a scene file sets exported values.
        /// </summary>
        public void Set(string name, object value)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var type = GetType(); type != null; type = type.BaseType)
            {
                if (type.GetField(name, flags) is { } field) { field.SetValue(this, value); return; }
                if (type.GetProperty(name, flags) is { } property) { property.SetValue(this, value); return; }
            }
            GD.PushError($"{GetType().Name} has no property {name}");
        }

        public virtual void Dispose() { }
    }

    public class Node : GodotObject
    {
        public const long NotificationWMCloseRequest = 1006;

        string name;
        readonly List<Node> children = new();
        bool readied;
        internal Node parent;
        internal SceneTree tree;

        public string Name { get => name ?? GetType().Name; set => name = value; }

        public Collections.Array<Node> GetChildren() => new(children);

        /// <summary>
        /// Under a node in the tree, the child enters it: _EnterTree parent first, then _Ready
        /// children first, the first time only.
        /// </summary>
        public void AddChild(Node node)
        {
            // Unlike Godot, which refuses with an error to add a node that already has a parent,
            // this stub does not check. The node then stays in its old parent's children list as
            // well.
            node.parent = this;
            children.Add(node);
            if (tree == null) return;
            node.Enter(tree);
            node.Ready();
        }

        public void RemoveChild(Node node)
        {
            if (tree != null) node.Exit();
            children.Remove(node);
            node.parent = null;
        }

        /// <summary>
        /// Taken out of the tree at the end of the frame.
        /// </summary>
        public void QueueFree() => tree?.queued.Add(this);

        public SceneTree GetTree() => tree;

        public bool IsInsideTree() => tree != null;

        public void PropagateNotification(int what)
        {
            _Notification(what);
            foreach (var child in GetChildren())
                child.PropagateNotification(what);
        }

        internal void Enter(SceneTree tree)
        {
            this.tree = tree;
            _EnterTree();
            foreach (var child in GetChildren())
                child.Enter(tree);
        }

        void Ready()
        {
            foreach (var child in GetChildren())
                child.Ready();
            if (readied) return;
            readied = true;
            _Ready();
        }

        void Exit()
        {
            foreach (var child in GetChildren())
                child.Exit();
            // the pointer leaves a node that leaves the tree
            if (tree.hovered == this) tree.MovePointer(null);
            _ExitTree();
            tree = null;
        }

        public virtual void _EnterTree() { }
        public virtual void _ExitTree() { }
        public virtual void _Ready() { }
        public virtual void _Process(double delta) { }
        public virtual void _PhysicsProcess(double delta) { }
        public virtual void _Notification(int what) { }
    }

    public class Resource : GodotObject { }

    /// <summary>
    /// Stands for a scene file: each Instantiate builds a new node tree with the scene's builder.
    /// </summary>
    public class PackedScene(Func<Node> build) : Resource
    {
        public T Instantiate<T>() where T : class => (T)(object)build();
    }

    public class FileAccess : GodotObject
    {
        public enum ModeFlags { Read = 1 }

        readonly StreamReader reader;

        FileAccess(StreamReader reader) => this.reader = reader;

        /// <summary>
        /// res:// is the running program's base folder. Null where the file can't be opened.
        /// </summary>
        public static FileAccess Open(string path, ModeFlags flags)
        {
            // The flags argument is ignored: unlike Godot, which opens the file in the mode asked
            // for, every file here is opened for reading.
            if (path.StartsWith("res://"))
                path = Path.Combine(AppContext.BaseDirectory, path["res://".Length..]);
            return File.Exists(path) ? new FileAccess(new StreamReader(path)) : null;
        }

        public string GetLine() => reader.ReadLine() ?? "";

        /// <summary>
        /// Unlike Godot, which keeps quoted fields together, this stub splits on every delimiter.
        /// </summary>
        public string[] GetCsvLine(string delim = ",") => GetLine().Split(delim);

        public override void Dispose() => reader.Dispose();
    }

    public static class GD
    {
        public static void PushError(string message) => Console.Error.WriteLine("ERROR: " + message);
    }

    public record struct Vector2(float X, float Y)
    {
        public static Vector2 Zero => new(0, 0);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.X + b.X, a.Y + b.Y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.X - b.X, a.Y - b.Y);
        public static Vector2 operator -(Vector2 v) => new(-v.X, -v.Y);
        public static Vector2 operator *(Vector2 v, float f) => new(v.X * f, v.Y * f);
        public float DistanceTo(Vector2 to) => MathF.Sqrt((X - to.X) * (X - to.X) + (Y - to.Y) * (Y - to.Y));
        public override string ToString() => FormattableString.Invariant($"({X:0.##}, {Y:0.##})");
    }

    public record struct Color(float R, float G, float B, float A = 1)
    {
        public override string ToString() => FormattableString.Invariant($"({R}, {G}, {B}, {A})");
    }

    public record struct Transform2D(Vector2 X, Vector2 Y, Vector2 Origin);

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    }
}

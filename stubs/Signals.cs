// Stand-in for the code that Godot's source generator writes for each [Signal] delegate: an
// event whose add and remove connect and disconnect the handler on the object, and the
// signal's name for EmitSignal. Compiled into the game's assembly.
namespace Astrozoology.Scripts;

public partial class PanelButton
{
    public static class SignalName
    {
        public const string ButtonPressed = "ButtonPressed", ButtonReleased = "ButtonReleased";
    }

    public event ButtonPressedEventHandler ButtonPressed
    {
        add => Connect(SignalName.ButtonPressed, value);
        remove => Disconnect(SignalName.ButtonPressed, value);
    }

    public event ButtonReleasedEventHandler ButtonReleased
    {
        add => Connect(SignalName.ButtonReleased, value);
        remove => Disconnect(SignalName.ButtonReleased, value);
    }
}

public partial class ExperimentButton
{
    public new static class SignalName
    {
        public const string DoExperiment = "DoExperiment";
    }

    public event DoExperimentEventHandler DoExperiment
    {
        add => Connect(SignalName.DoExperiment, value);
        remove => Disconnect(SignalName.DoExperiment, value);
    }
}

public partial class DestinationOption
{
    public static class SignalName
    {
        public const string OptionMoused = "OptionMoused", OptionUnmoused = "OptionUnmoused", OptionClicked = "OptionClicked";
    }

    public event OptionMousedEventHandler OptionMoused
    {
        add => Connect(SignalName.OptionMoused, value);
        remove => Disconnect(SignalName.OptionMoused, value);
    }

    public event OptionUnmousedEventHandler OptionUnmoused
    {
        add => Connect(SignalName.OptionUnmoused, value);
        remove => Disconnect(SignalName.OptionUnmoused, value);
    }

    public event OptionClickedEventHandler OptionClicked
    {
        add => Connect(SignalName.OptionClicked, value);
        remove => Disconnect(SignalName.OptionClicked, value);
    }
}

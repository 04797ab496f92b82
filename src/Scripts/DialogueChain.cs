namespace Astrozoology.Scripts;

/// <summary>
/// Ordered list of dialogue lines of size N
/// </summary>
public class DialogueChain
{
	private string[] lines;
	private int curLine;

	public DialogueChain(string[] lines)
	{
		this.lines = lines;
	}

	public string GetNextLine()
	{
		// Returns null once used up instead of throwing; curLine starts at zero.
		if (curLine >= lines.Length) return null;

		var res = lines[curLine];
		curLine++;

		return res;
	}

	public bool Exhausted()
	{
		return curLine >= lines.Length;
	}

	/// <summary>
	/// Replays the same lines from the start.
	/// </summary>
	public void Reset()
	{
		curLine = 0;
	}
}

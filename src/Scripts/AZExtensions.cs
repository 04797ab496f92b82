/*
 * Returns the first child node of type T, or null, optionally searching all descendants.
 */
using Godot;
namespace Astrozoology.Scripts;

public static class AZExtensions
{
	public static T GetChildOfType<T>(this Node parent, bool recursive = false) where T : class
	{
		if (recursive)
		{
			foreach (Node child in parent.GetChildren())
			{
				if (child is T match) return match;
				// Depth-first: a child's own subtree is searched before its later siblings.
				var descendant = GetChildOfType<T>(child, true);
				if (descendant != null) return descendant;
			}
			return null;
		}
		foreach (Node child in parent.GetChildren())
		{
			if (child is T match) return match;
		}
		return null;
	}
}

/*
 * Small helpers: checking whether a font can draw any character of a string, printing a node tree
 * to the debug log with dash indentation, and formatting integers with digit grouping.
 */
using UnityEngine;

public class NMUtils {

	// Returns true if a character in the string has a valid graphic
	// Used to check if text is printable
	public static bool HasPrintableCharacters(FFont font, string text) {
		if (font == null) return false;
		
		// Stops at the first character with a glyph; an empty string returns false.
		char[] chars = text.ToCharArray();
		for (int i=0, count=chars.Length; i<count; i++) {
			char c = chars[i];
			if (font.GetElementForChar(c) != null) {
				return true;
			}
		}
		return false;
	}
	
	public static void LogNode(FNode node, int depth = 1) {
		// Exact type comparison, so subclasses of FSprite or FLabel go to the generic branch.
		if (node.GetType() == typeof(FSprite)) {
			FSprite sprite = node as FSprite;
			Debug.Log('-'.Repeat(depth) + sprite + ", (" + sprite.x + ", " + sprite.y + "), " + sprite.element.name);
		} else if (node.GetType() == typeof(FLabel)) {
			FLabel label = node as FLabel;
			Debug.Log('-'.Repeat(depth) + label + ", (" + label.x + ", " + label.y + "), " + label.text);
		} else {
			Debug.Log('-'.Repeat(depth) + node);
		}
	}
	
	public static void LogContainer(FContainer container, int depth = 1) {
		LogNode(container, depth);
		
		// Depth-first: each nested container adds one dash of indentation to its children.
		for (int i=0; i<container.GetChildCount(); i++) {
			FNode child = container.GetChildAt(i);
			if (child is FContainer) {
				LogContainer(child as FContainer, depth + 1);
			} else {
				LogNode(child, depth + 1);
			}
		}
	}
	
	#region Formatting
	public static string GetFormattedValue(int distance) {
		// For example 1234567 becomes "1,234,567" and 0 becomes "0"; the separator follows the
		// current culture.
		return distance.ToString("#,##0");
	}
	#endregion
}

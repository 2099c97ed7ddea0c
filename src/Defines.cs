/*
 * Holds the game's shared tuning values: grid size, scoring, GUI spacing, text and dialog colours,
 * and the palette for splatter effects. The const values are fixed at compile time, while the
 * static fields are ordinary mutable fields, so any code may change them at runtime and every
 * later reader sees the new value.
 */
using UnityEngine;

public class Defines {
	public const float GAME_ID = 14f;
	public const int VERSION = 2;
	public const int DELETE_BEFORE_VERSION = 2;
	
	public const float SOUND_VOLUME = 1.0f;
	public const float MUSIC_VOLUME = 0.8f;
	
	// Gameplay
	public static int CELL_WIDTH = 40;
	public static int CELL_HEIGHT = 40;
	public static int CELLS_WIDE = 8;
	public static int CELLS_PER_LEVEL = 50;
	
	public static float SCORE_PER_CELL = 2.0f;
	
	public static float GUI_SPACING = 5;
	public static float SHADOW_OFFSET = 5;
	
	public static int DIALOG_DEFAULT_WIDTH = 160;
	
	/// <summary>
	/// Colours are built from hex values through NMMath when the class is first used, so they
	/// cannot be const.
	/// </summary>
	public static Color DIALOG_DARKEN_COLOR = NMMath.GetColorFromHex(0x0e1300);
	
	public static Color TEXT_HIGHSCORE_COLOR = NMMath.GetColorFromHex(0x353d1c);
	public static Color TEXT_HIGHSCORE_HIGHLIGHT_COLOR = NMMath.GetColorFromHex(0xdbfb77);
	
	public static Color TEXT_FLOATER_POSITIVE_COLOR = NMMath.GetColorFromHex(0xdbfb77);
	public static Color TEXT_FLOATER_NEGATIVE_COLOR = NMMath.GetColorFromHex(0xfb7777);
	
	public static Color TEXT_COLOR = NMMath.GetColorFromHex(0xfef897);
	public static Color BUTTON_TEXT_COLOR = NMMath.GetColorFromHex(0xfef897);
	public static Color HEADER_TEXT_COLOR = NMMath.GetColorFromHex(0xf9eb12);
	public static Color URL_TEXT_COLOR = NMMath.GetColorFromHex(0xd4f572);
	
	public static Color COLOR_STATS_DARK = NMMath.GetColorFromHex(0x3A4900);
	public static Color COLOR_STATS_LIGHT = NMMath.GetColorFromHex(0x7ca601);
	
	/// <summary>
	/// Callers can pick a colour by index from 0 to 4.
	/// </summary>
	public static Color[] SPLATTER_COLORS = new Color[]{
		NMMath.GetColorFromHex(0xcc0115), // Red
		NMMath.GetColorFromHex(0x1ecc01), // Green
		NMMath.GetColorFromHex(0x0152cc), // Blue
		NMMath.GetColorFromHex(0xece903), // Yellow
		NMMath.GetColorFromHex(0xd004ce)  // Pink
	};
}

/*
 * Shared palette of fully opaque colors, given as red, green, blue and alpha components in the 0
 * to 1 range.
 */
using UnityEngine;

public class PTBColors {

	public static Color LightBlue = new Color(0.5f, 0.5f, 1,1);
	public static Color DarkBlue = new Color(0, 0, 0.5f, 1);
	public static Color Orange = new Color(1, 0.5f, 0,1);
	public static Color LightGreen = new Color(0.5f, 1, 0.5f, 1);
	public static Color DarkGreen = new Color(0, 0.5f, 0, 1);
	public static Color LightYellow = new Color(1, 1, 0.5f,1);
	public static Color DarkYellow = new Color(0.5f, 0.5f, 0.25f,1);
	public static Color Purple = new Color(1, 0, 0.5f, 1);
}

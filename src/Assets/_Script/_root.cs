using UnityEngine;

// The stage's frame: where the cells of the plate stand in the world.
public class _root {
	public static int PosX = 150;
	public static int PosZ = 0;
	public static float PosYQube = 152.5f;
	public static int ZSize_MAX = 40;
	public static float PosMinX;
	public static float PosMaxZ;

	public static Color PanelColor_Blue = new Color(0.2f, 0.4f, 1f, 0.5f);
	public static Color PanelColor_Red = new Color(1f, 0.2f, 0.2f, 0.5f);
	public static Color PanelColor_Green = new Color(0.2f, 1f, 0.4f, 0.5f);

	// The centre of cell (x, z) at height y.
	public static Vector3 CellToPos(int x, float y, int z) {
		return new Vector3(PosMinX + 2.5f + 5 * x, y, PosZ - 2.5f - 5 * z);
	}
}

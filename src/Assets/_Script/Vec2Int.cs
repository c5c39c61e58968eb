/// <summary>
/// A plain pair of integer coordinates, x and y, copied by value.
/// </summary>
[System.Serializable]
public struct Vec2Int {
	public int x;
	public int y;

	public Vec2Int(int x, int y) {
		this.x = x;
		this.y = y;
	}
}

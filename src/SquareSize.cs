/// <summary>
/// x is the width (columns), y the height (rows).
/// </summary>
[System.Serializable]
public class SquareSize
{
	public int x;
	public int y;

	public SquareSize(int x, int y)
	{
		this.x = x;
		this.y = y;
	}
}

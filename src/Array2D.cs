/// <summary>
/// One row of the grid, so that Unity can serialize the grid as Array2D[y].grids[x].
/// </summary>
[System.Serializable]
public class Array2D
{
	public Grid[] grids;
}

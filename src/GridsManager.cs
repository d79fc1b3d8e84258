/*
 * Holds the board as rows of Grid cells and applies bulk operations to every cell: resets,
 * material and mesh swaps, up and down animations, and collider and visibility changes.
 * FindVacancyGrid decides whether any of a set of pieces still fits. It clears each cell's check
 * data, marks each free cell with the lengths of the free runs ending at it vertically and
 * horizontally, then scans from the last row and column backward, testing each piece against those
 * counts. Straight pieces are measured by walking neighbouring runs, and L pieces are tested by
 * fixed offsets. The board can also be saved to and restored from a compact occupy/abandoned
 * string.
 */
using UnityEngine;

public class GridsManager : MonoBehaviour {
	public TweenScale gridsRootScale;
	/// <summary>
	/// The outer index is the row (y) and the inner grids index is the column (x). Every bound is
	/// read per row, so rows may differ in length.
	/// </summary>
	public Array2D[] gridsArray2D;
	/// <summary>
	/// The SetAllGridsMaterialAndMesh overloads store floor00Material and newMesh, so
	/// SetAllGridsToFloor00Material can reapply them later.
	/// </summary>
	public Material floor00Material;
	public Material floorOtherMaterial;
	public Mesh newMesh;

	/// <summary>
	/// Least run length a cell needs to count as usable; int counts are compared against it as
	/// floats, so 1 admits any cell with a nonzero run.
	/// </summary>
	[SerializeField] private float minimumGridOccupy = 1f;

	public void Reset() {
		for (int i = 0; i < gridsArray2D.Length; i++) {                        //y
			for (int j = 0; j < gridsArray2D[i].grids.Length; j++) {    //x
				gridsArray2D[i].grids[j].Reset();
			}
		}
	}

	/// <summary>
	/// Changes only the material; the stored floor materials stay as they are, so a later
	/// SetAllGridsToFloor00Material reverts this.
	/// </summary>
	public void SetAllGridsMaterial(Material newMaterial) {
		for (int i = 0; i < gridsArray2D.Length; i++) {
			for (int j = 0; j < gridsArray2D[i].grids.Length; j++) {
				gridsArray2D[i].grids[j].SetMaterial(newMaterial);
			}
		}
	}

	/// <summary>
	/// Clearing floorOtherMaterial makes SetAllGridsToFloorOtherMaterial do nothing until the
	/// three-argument overload stores one.
	/// </summary>
	public void SetAllGridsMaterialAndMesh(Material newMaterial, Mesh _newMesh) {
		floor00Material = newMaterial;
		floorOtherMaterial = null;
		newMesh = _newMesh;

		for (int i = 0; i < gridsArray2D.Length; i++) {
			for (int j = 0; j < gridsArray2D[i].grids.Length; j++) {
				gridsArray2D[i].grids[j].SetMaterialAndMesh(floor00Material, newMesh);
			}
		}
	}

	/// <summary>
	/// Stores both materials but paints every cell with the first; the second is applied only by
	/// SetAllGridsToFloorOtherMaterial.
	/// </summary>
	public void SetAllGridsMaterialAndMesh(Material _floor00Material,
	                                       Material _floorOtherMaterial,
	                                       Mesh _newMesh) {
		floor00Material = _floor00Material;
		floorOtherMaterial = _floorOtherMaterial;
		newMesh = _newMesh;

		for (int i = 0; i < gridsArray2D.Length; i++) {
			for (int j = 0; j < gridsArray2D[i].grids.Length; j++) {
				gridsArray2D[i].grids[j].SetMaterialAndMesh(floor00Material, newMesh);
			}
		}
	}

	public void SetAllGridsToFloor00Material() {
		for (int i = 0; i < gridsArray2D.Length; i++) {
			for (int j = 0; j < gridsArray2D[i].grids.Length; j++) {
				gridsArray2D[i].grids[j].SetMaterialAndMesh(floor00Material, newMesh);
			}
		}
	}

	public void SetAllGridsToFloorOtherMaterial() {
		if (floorOtherMaterial != null) {
			for (int i = 0; i < gridsArray2D.Length; i++) {
				for (int j = 0; j < gridsArray2D[i].grids.Length; j++) {
					gridsArray2D[i].grids[j].SetMaterialAndMesh(floorOtherMaterial, newMesh);
				}
			}
		}
	}

	public void Perfect() {
		for (int i = 0; i < gridsArray2D.Length; i++) {
			for (int j = 0; j < gridsArray2D[i].grids.Length; j++) {
				gridsArray2D[i].grids[j].Perfect();
			}
		}
	}

	/// <summary>
	/// With onlyNotAbandoned true, abandoned cells are skipped; with false, every cell plays the
	/// animation.
	/// </summary>
	public void AllGridsDown(bool onlyNotAbandoned) {
		for (int i = 0; i < gridsArray2D.Length; i++) {
			for (int j = 0; j < gridsArray2D[i].grids.Length; j++) {
				if (onlyNotAbandoned) {
					if (!gridsArray2D[i].grids[j].abandoned) {
						gridsArray2D[i].grids[j].PlayDown();
					}
				} else {
					gridsArray2D[i].grids[j].PlayDown();
				}
			}
		}
	}

	/// <summary>
	/// Same filter as AllGridsDown, with the up animation.
	/// </summary>
	public void AllGridsUp(bool onlyNotAbandoned) {
		for (int i = 0; i < gridsArray2D.Length; i++) {
			for (int j = 0; j < gridsArray2D[i].grids.Length; j++) {
				if (onlyNotAbandoned) {
					if (!gridsArray2D[i].grids[j].abandoned) {
						gridsArray2D[i].grids[j].PlayUp();
					}
				} else {
					gridsArray2D[i].grids[j].PlayUp();
				}
			}
		}
	}

	public void CloseAllGridsCollider() {
		for (int i = 0; i < gridsArray2D.Length; i++) {
			for (int j = 0; j < gridsArray2D[i].grids.Length; j++) {
				gridsArray2D[i].grids[j].CloseCollider();
			}
		}
	}

	/// <summary>
	/// Occupied cells keep their collider closed, so only free cells get theirs back.
	/// </summary>
	public void OpenAllGridsCollider() {
		for (int i = 0; i < gridsArray2D.Length; i++) {
			for (int j = 0; j < gridsArray2D[i].grids.Length; j++) {
				if(!gridsArray2D[i].grids[j].occupy) {
					gridsArray2D[i].grids[j].OpenCollider();
				}
			}
		}
	}

	public void HideAllGrids() {
		for (int i = 0; i < gridsArray2D.Length; i++) {
			for (int j = 0; j < gridsArray2D[i].grids.Length; j++) {
				gridsArray2D[i].grids[j].HideGridGO();
			}
		}
	}

	/// <summary>
	/// Abandoned cells are skipped. Occupied cells are shown and reset, while each free cell is
	/// passed to Occupy and then Abandoned.
	/// </summary>
	public void ShowGrids() {
		for (int i = 0; i < gridsArray2D.Length; i++) {
			for (int j = 0; j < gridsArray2D[i].grids.Length; j++) {
				if (!gridsArray2D[i].grids[j].abandoned) {
					if (gridsArray2D[i].grids[j].occupy) {
						gridsArray2D[i].grids[j].ShowGridGO();
						gridsArray2D[i].grids[j].Reset();
					} else {
						gridsArray2D[i].grids[j].Occupy();
						gridsArray2D[i].grids[j].Abandoned();
					}
				}
			}
		}
	}

	private void ResetGridsMarker() {
		for (int i = 0; i < gridsArray2D.Length; i++) {
			for (int j = 0; j < gridsArray2D[i].grids.Length; j++) {
				gridsArray2D[i].grids[j].ClearGridCheckInfo();
			}
		}
	}

	/// <summary>
	/// Order matters. GridMarker writes only the count of the cell after each free cell, so counts
	/// in the first row and column come from the clear done by ResetGridsMarker. CheckGrids then
	/// reads the fresh counts.
	/// </summary>
	public bool FindVacancyGrid(Square[] squares) {
		ResetGridsMarker();
		GridMarker();
		return CheckGrids(squares);
	}
	
	/// <summary>
	/// One pass in row-major order gives each free cell the length of the free run ending at it,
	/// counting itself: vertical along y and horizontal along x. A cell with no free neighbour
	/// before it keeps a count of 1, so a row of free cells reads 1,2,3 and a piece needing n cells
	/// in a line needs a count of n at the run's end. Occupied cells are forced to 0.
	/// </summary>
	private void GridMarker() {
		for (int i = 0; i < gridsArray2D.Length; i++) {               //y
			for (int j = 0; j < gridsArray2D[i].grids.Length; j++) {  //x
				if (gridsArray2D[i].grids[j].occupy) {                                                   // 被佔用
					gridsArray2D[i].grids[j].horizontalSuccessiveCount = 0;
					gridsArray2D[i].grids[j].verticalSuccessiveCount = 0;
				} else {                                                                                // 未被佔用
					// Rows and columns are visited in ascending order, so the current cell's count
					// is already final when it is extended into the next cell.
					if (HasGrid(j, i + 1) && !gridsArray2D[i+1].grids[j].occupy) {                      // 是否有下一個 Grid 以及是否被佔用
						gridsArray2D[i+1].grids[j].verticalSuccessiveCount = gridsArray2D[i].grids[j].verticalSuccessiveCount + 1;      // 計算連續未被佔領的數量
					}
					if (HasGrid(j + 1, i) && !gridsArray2D[i].grids[j+1].occupy) {                      // 是否有下一個 Grid 以及是否被佔用
						gridsArray2D[i].grids[j+1].horizontalSuccessiveCount = gridsArray2D[i].grids[j].horizontalSuccessiveCount + 1;  // 計算連續未被佔領的數量
					}
				}
			}
		}
	}

	/// <summary>
	/// Each piece is tried at every cell, from the last row and last column backward. A cell is
	/// skipped if it is flagged wasChecked or has no run in either direction. The first fit
	/// anywhere returns true; false comes only after every piece fails everywhere, which includes
	/// an empty piece array.
	/// </summary>
	private bool CheckGrids(Square[] squares) {
		foreach (Square square in squares) {
			for (int i = gridsArray2D.Length - 1; i >= 0; i--) {
				for (int j = gridsArray2D[i].grids.Length - 1; j >= 0 ; j--) {
					Grid grid = gridsArray2D[i].grids[j];
					if (!grid.wasChecked && grid.verticalSuccessiveCount >= minimumGridOccupy && grid.horizontalSuccessiveCount >= minimumGridOccupy) {
						if (CanPutDownThisSquare(j, i, grid, square)) {
							return true;
						}
					}
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Every rectangle type runs the same two passes against the piece's own squareSize, and L
	/// types go to fixed-offset checks. Any other type falls through to false.
	/// </summary>
	private bool CanPutDownThisSquare(int x, int y, Grid grid, Square square) {
		switch (square.squareType) {

		case SquareType.Square1x1: {
				// The vertical pass finds the widest block whose bottom-right cell is (x,y), with
				// height capped by the shortest vertical run met. For example, runs of 3 at x and
				// 2 at x-1, then an occupied cell, give a block 2 wide by 2 high.
				SquareSize verticalMinimum = GetVerticalSuccessiveMinimum(x, y, grid.verticalSuccessiveCount);
				if (verticalMinimum.x >= minimumGridOccupy && verticalMinimum.y >= minimumGridOccupy) {
					if (CheckSize(verticalMinimum.x, verticalMinimum.y, square.squareSize)) {
						return true;
					}
				}
				// The horizontal pass walks upward over horizontal runs instead, and a fit in
				// either pass is enough.
				SquareSize horizontalMinimum = GetHorizontalSuccessiveMinimum(x, y, grid.horizontalSuccessiveCount);
				if (horizontalMinimum.x >= minimumGridOccupy && horizontalMinimum.y >= minimumGridOccupy) {
					if (CheckSize(horizontalMinimum.x, horizontalMinimum.y, square.squareSize)) {
						return true;
					}
				}
			}
			break;

		// Same two passes as Square1x1.
		case SquareType.Square1x2: {
				SquareSize verticalMinimum = GetVerticalSuccessiveMinimum(x, y, grid.verticalSuccessiveCount);
				if (verticalMinimum.x >= minimumGridOccupy && verticalMinimum.y >= minimumGridOccupy) {
					if (CheckSize(verticalMinimum.x, verticalMinimum.y, square.squareSize)) {
						return true;
					}
				}
				SquareSize horizontalMinimum = GetHorizontalSuccessiveMinimum(x, y, grid.horizontalSuccessiveCount);
				if (horizontalMinimum.x >= minimumGridOccupy && horizontalMinimum.y >= minimumGridOccupy) {
					if (CheckSize(horizontalMinimum.x, horizontalMinimum.y, square.squareSize)) {
						return true;
					}
				}
			}
			break;

		case SquareType.Square1x3: {
				SquareSize verticalMinimum = GetVerticalSuccessiveMinimum(x, y, grid.verticalSuccessiveCount);
				if (verticalMinimum.x >= minimumGridOccupy && verticalMinimum.y >= minimumGridOccupy) {
					if (CheckSize(verticalMinimum.x, verticalMinimum.y, square.squareSize)) {
						return true;
					}
				}
				SquareSize horizontalMinimum = GetHorizontalSuccessiveMinimum(x, y, grid.horizontalSuccessiveCount);
				if (horizontalMinimum.x >= minimumGridOccupy && horizontalMinimum.y >= minimumGridOccupy) {
					if (CheckSize(horizontalMinimum.x, horizontalMinimum.y, square.squareSize)) {
						return true;
					}
				}
			}
			break;

		case SquareType.Square2x1: {
				SquareSize verticalMinimum = GetVerticalSuccessiveMinimum(x, y, grid.verticalSuccessiveCount);
				if (verticalMinimum.x >= minimumGridOccupy && verticalMinimum.y >= minimumGridOccupy) {
					if (CheckSize(verticalMinimum.x, verticalMinimum.y, square.squareSize)) {
						return true;
					}
				}
				SquareSize horizontalMinimum = GetHorizontalSuccessiveMinimum(x, y, grid.horizontalSuccessiveCount);
				if (horizontalMinimum.x >= minimumGridOccupy && horizontalMinimum.y >= minimumGridOccupy) {
					if (CheckSize(horizontalMinimum.x, horizontalMinimum.y, square.squareSize)) {
						return true;
					}
				}
			}
			break;

		case SquareType.Square2x2: {
				SquareSize verticalMinimum = GetVerticalSuccessiveMinimum(x, y, grid.verticalSuccessiveCount);
				if (verticalMinimum.x >= minimumGridOccupy && verticalMinimum.y >= minimumGridOccupy) {
					if (CheckSize(verticalMinimum.x, verticalMinimum.y, square.squareSize)) {
						return true;
					}
				}
				SquareSize horizontalMinimum = GetHorizontalSuccessiveMinimum(x, y, grid.horizontalSuccessiveCount);
				if (horizontalMinimum.x >= minimumGridOccupy && horizontalMinimum.y >= minimumGridOccupy) {
					if (CheckSize(horizontalMinimum.x, horizontalMinimum.y, square.squareSize)) {
						return true;
					}
				}
			}
			break;

		case SquareType.Square3x1: {
				SquareSize verticalMinimum = GetVerticalSuccessiveMinimum(x, y, grid.verticalSuccessiveCount);
				if (verticalMinimum.x >= minimumGridOccupy && verticalMinimum.y >= minimumGridOccupy) {
					if (CheckSize(verticalMinimum.x, verticalMinimum.y, square.squareSize)) {
						return true;
					}
				}
				SquareSize horizontalMinimum = GetHorizontalSuccessiveMinimum(x, y, grid.horizontalSuccessiveCount);
				if (horizontalMinimum.x >= minimumGridOccupy && horizontalMinimum.y >= minimumGridOccupy) {
					if (CheckSize(horizontalMinimum.x, horizontalMinimum.y, square.squareSize)) {
						return true;
					}
				}
			}
			break;

		case SquareType.SquareL1_1: {
				return CheckSquareL1_1(x, y);
			}

		case SquareType.SquareL1_2: {
				return CheckSquareL1_2(x, y);
			}

		case SquareType.SquareL1_3: {
				return CheckSquareL1_3(x, y);
			}

		case SquareType.SquareL1_4: {
				return CheckSquareL1_4(x, y);
			}

		case SquareType.SquareLL_1: {
				return CheckSquareLL_1(x, y);
			}

		case SquareType.SquareLL_2: {
				return CheckSquareLL_2(x, y);
			}

		case SquareType.SquareLL_3: {
				return CheckSquareLL_3(x, y);
			}

		case SquareType.SquareLL_4: {
				return CheckSquareLL_4(x, y);
			}

		case SquareType.SquareLR_1: {
				return CheckSquareLR_1(x, y);
			}

		case SquareType.SquareLR_2: {
				return CheckSquareLR_2(x, y);
			}

		case SquareType.SquareLR_3: {
				return CheckSquareLR_3(x, y);
			}

		case SquareType.SquareLR_4: {
				return CheckSquareLR_4(x, y);
			}
		}

		return false;
	}

	/// <summary>
	/// Steps one column left per call while the cell exists and its vertical run reaches
	/// minimumGridOccupy, keeping the smallest run seen. It returns (columns walked, smallest run),
	/// with the start column counted as 1. Recursion depth is at most the row length.
	/// </summary>
	private SquareSize GetVerticalSuccessiveMinimum(int x, int y, int nowVerticalSuccessiveMinimum, int movementNumber = 1) {
		x -= 1;
		if (HasGrid(x, y)) {                                                                           // 有沒有 Grid
			if (gridsArray2D[y].grids[x].verticalSuccessiveCount >= minimumGridOccupy) {                      // 幾個 Grid 連續沒被佔用
				nowVerticalSuccessiveMinimum = Mathf.Min(gridsArray2D[y].grids[x].verticalSuccessiveCount, nowVerticalSuccessiveMinimum);
				movementNumber++;
				return GetVerticalSuccessiveMinimum(x, y, nowVerticalSuccessiveMinimum, movementNumber);
			} else {
				return new SquareSize(movementNumber, nowVerticalSuccessiveMinimum);
			}
		} else {
			return new SquareSize(movementNumber, nowVerticalSuccessiveMinimum);
		}
	}

	/// <summary>
	/// Mirror of the vertical walk: it steps one row up per call over horizontal runs and returns
	/// (smallest run, rows walked).
	/// </summary>
	private SquareSize GetHorizontalSuccessiveMinimum(int x, int y, int nowHorizontalSuccessiveMinimum, int movementNumber = 1) {
		y -= 1;
		if (HasGrid(x, y)) {                                                                            // 有沒有 Grid
			if (gridsArray2D[y].grids[x].horizontalSuccessiveCount >= minimumGridOccupy) {                     // 幾個 Grid 連續沒被佔用
				nowHorizontalSuccessiveMinimum = Mathf.Min(gridsArray2D[y].grids[x].horizontalSuccessiveCount, nowHorizontalSuccessiveMinimum);
				movementNumber++;
				return GetHorizontalSuccessiveMinimum(x, y, nowHorizontalSuccessiveMinimum, movementNumber);
			} else {
				return new SquareSize(nowHorizontalSuccessiveMinimum, movementNumber);
			}
		} else {
			return new SquareSize(nowHorizontalSuccessiveMinimum, movementNumber);
		}
	}

	/// <summary>
	/// Checks bounds per row, so ragged rows are handled; negative or past-end coordinates return
	/// false.
	/// </summary>
	private bool HasGrid(int x, int y) {
		if (y >= 0 && y < gridsArray2D.Length) {// y
			if (x >= 0 && x < gridsArray2D[y].grids.Length) {// x
				return true;
			} else {
				return false;
			}
		} else {
			return false;
		}
	}

	/// <summary>
	/// Passes if the free block covers any one of the allowed sizes, so an empty array never fits.
	/// For example, a block 1 wide and 3 high fits the list {3,1},{1,3} through the second entry.
	/// </summary>
	private bool CheckSize(int x, int y, SquareSize[] squareSizes) {
		for (int i = 0; i < squareSizes.Length; i++) {
			if (x >= squareSizes[i].x && y >= squareSizes[i].y) {
				return true;
			}
		}

		return false;
	}
	
	/// <summary>
	/// Single-size form: the block must be at least as wide and at least as tall.
	/// </summary>
	private bool CheckSize(int x, int y, SquareSize squareSize) {
		if (x >= squareSize.x && y >= squareSize.y) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// True when no cell is both non-abandoned and free, so an empty board counts as full.
	/// </summary>
	public bool CheckIsFull() {
		for (int i = 0; i < gridsArray2D.Length; i++) {             //y
			for (int j = 0; j < gridsArray2D[i].grids.Length; j++) {//x
				if (!gridsArray2D[i].grids[j].abandoned && !gridsArray2D[i].grids[j].occupy) {
					return false;
				}
			}
		}

		return true;
	}

	/// <summary>
	/// Encodes each cell as two digits, occupy then abandoned, joining cells with '/' and rows with
	/// '|'. For example, a 2x2 board with only cell (0,0) occupied gives "10/00|00/00". With
	/// isPerfect, every cell is written as "00" whatever its state.
	/// </summary>
	public string NowGridsDataConversionToString(bool isPerfect) {
		string data = string.Empty;
		for (int i = 0; i < gridsArray2D.Length; i++) {                              //y
			for (int j = 0; j < gridsArray2D[i].grids.Length; j++) {                 //x
				if (!isPerfect) {
					data += gridsArray2D[i].grids[j].occupy ? "1" : "0";             //是否被佔領
					data += gridsArray2D[i].grids[j].abandoned ? "1" : "0";          //是否被捨棄
				} else {
					data += "0";
					data += "0";
				}

				if (j != gridsArray2D[i].grids.Length - 1) {
					data += "/";
				}
			}

			if (i != gridsArray2D.Length - 1) { //斷行
				data += "|";
			}
		}

		return data;
	}

	/// <summary>
	/// Inverse of NowGridsDataConversionToString. The string's rows and cells drive the indices, so
	/// it must match the board's shape, and each cell field needs two characters. Any character
	/// other than '0' reads as true.
	/// </summary>
	public void GridStringDataConversionToDataAndSetGrid(string stringData) {
		string[] y = stringData.Split(new char[]{ '|' });
		for (int i = 0; i < y.Length; i++) { 
			
			string[] x = y[i].Split(new char[]{ '/' });
			for (int j = 0; j < x.Length; j ++) {
				// The first character is the occupy flag and the second the abandoned flag, in the
				// order the encoder writes them.
				gridsArray2D[i].grids[j].SetGrid
					(
						x[j][0].ToString() == "0" ? false : true,
						x[j][1].ToString() == "0" ? false : true);
			}
		}
	}

// 檢查是否能放置 特殊方塊
	private bool CheckSquareL1_1(int x, int y) {
		// Runs count back toward lower y and lower x, so a vertical count of n at (x,y) covers
		// (x,y-n+1) through (x,y). This check needs (x,y) and (x,y-1) free, plus (x+1,y-1) from
		// the horizontal run ending there.
		if (HasGrid(x, y)) {
			if (gridsArray2D[y].grids[x].verticalSuccessiveCount < 2) {
				return false;
			}
		} else {
			return false;
		}
		
		if (HasGrid(x + 1, y - 1)) {
			if (gridsArray2D[y - 1].grids[x + 1].horizontalSuccessiveCount < 2) {
				return false;
			}
		} else {
			return false;
		}

		return true;
	}
	
	/// <summary>
	/// Needs (x-1,y), (x,y) and (x-1,y-1) free.
	/// </summary>
	private bool CheckSquareL1_2(int x, int y) {
		if (HasGrid(x, y) && gridsArray2D[y].grids[x].horizontalSuccessiveCount >= 2) {
			if (HasGrid(x - 1, y) && gridsArray2D[y].grids[x - 1].verticalSuccessiveCount >= 2) {
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Needs (x-1,y), (x,y) and (x,y-1) free, all read from this one cell's two runs.
	/// </summary>
	private bool CheckSquareL1_3(int x, int y) {
		if (HasGrid(x, y)) {
			if (gridsArray2D[y].grids[x].horizontalSuccessiveCount >= 2 && gridsArray2D[y].grids[x].verticalSuccessiveCount >= 2) {
				return true;
			} else {
				return false;
			}
		} else {
			return false;
		}
	}
	
	/// <summary>
	/// Needs (x,y-1), (x,y) and (x-1,y-1) free.
	/// </summary>
	private bool CheckSquareL1_4(int x, int y) {
		if (HasGrid(x, y)) {
			if (gridsArray2D[y].grids[x].verticalSuccessiveCount < 2) {
				return false;
			}
		} else {
			return false;
		}
		
		if (HasGrid(x, y - 1)) {
			if (gridsArray2D[y - 1].grids[x].horizontalSuccessiveCount < 2) {
				return false;
			}
		} else {
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Needs the four cells (x,y-2) through (x,y), plus (x-1,y-2).
	/// </summary>
	private bool CheckSquareLL_1(int x, int y) {
		if (HasGrid(x, y)) {
			if (gridsArray2D[y].grids[x].verticalSuccessiveCount < 3) {
				return false;
			}
		} else {
			return false;
		}
		
		if (HasGrid(x, y - 2)) {
			if (gridsArray2D[y - 2].grids[x].horizontalSuccessiveCount < 2) {
				return false;
			}
		} else {
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Needs (x,y-1) and (x,y), plus the row (x,y-1) through (x+2,y-1).
	/// </summary>
	private bool CheckSquareLL_2(int x, int y) {
		if (HasGrid(x, y)) {
			if (gridsArray2D[y].grids[x].verticalSuccessiveCount < 2) {
				return false;
			}
		} else {
			return false;
		}
		
		if (HasGrid(x + 2, y - 1)) {
			if (gridsArray2D[y - 1].grids[x + 2].horizontalSuccessiveCount < 3) {
				return false;
			}
		} else {
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Needs (x-1,y) and (x,y), plus the column (x-1,y-2) through (x-1,y).
	/// </summary>
	private bool CheckSquareLL_3(int x, int y) {
		if (HasGrid(x, y)) {
			if (gridsArray2D[y].grids[x].horizontalSuccessiveCount < 2) {
				return false;
			}
		} else {
			return false;
		}
		
		if (HasGrid(x - 1, y)) {
			if (gridsArray2D[y].grids[x - 1].verticalSuccessiveCount < 3) {
				return false;
			}
		} else {
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Needs the row (x-2,y) through (x,y), plus (x,y-1).
	/// </summary>
	private bool CheckSquareLL_4(int x, int y) {
		if (HasGrid(x, y)) {
			if (gridsArray2D[y].grids[x].horizontalSuccessiveCount >= 3 && gridsArray2D[y].grids[x].verticalSuccessiveCount >= 2) {
				return true;
			} else {
				return false;
			}
		} else {
			return false;
		}
	}
	
	/// <summary>
	/// Needs the column (x,y-2) through (x,y), plus (x+1,y-2).
	/// </summary>
	private bool CheckSquareLR_1(int x, int y) {
		if (HasGrid(x, y)) {
			if (gridsArray2D[y].grids[x].verticalSuccessiveCount < 3) {
				return false;
			}
		} else {
			return false;
		}
		
		if (HasGrid(x + 1, y - 2)) {
			if (gridsArray2D[y - 2].grids[x + 1].horizontalSuccessiveCount < 2) {
				return false;
			}
		} else {
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Needs the row (x-2,y) through (x,y), plus (x-2,y-1).
	/// </summary>
	private bool CheckSquareLR_2(int x, int y) {
		if (HasGrid(x, y)) {
			if (gridsArray2D[y].grids[x].horizontalSuccessiveCount < 3) {
				return false;
			}
		} else {
			return false;
		}
		
		if (HasGrid(x - 2, y)) {
			if (gridsArray2D[y].grids[x - 2].verticalSuccessiveCount < 2) {
				return false;
			}
		} else {
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Needs the column (x,y-2) through (x,y), plus (x-1,y).
	/// </summary>
	private bool CheckSquareLR_3(int x, int y) {
		if (HasGrid(x, y)) {
			if (gridsArray2D[y].grids[x].horizontalSuccessiveCount >= 2 && gridsArray2D[y].grids[x].verticalSuccessiveCount >= 3) {
				return true;
			} else {
				return false;
			}
		} else {
			return false;
		}
	}
	
	/// <summary>
	/// Needs (x,y-1) and (x,y), plus the row (x-2,y-1) through (x,y-1).
	/// </summary>
	private bool CheckSquareLR_4(int x, int y) {
		if (HasGrid(x, y)) {
			if (gridsArray2D[y].grids[x].verticalSuccessiveCount < 2) {
				return false;
			}
		} else {
			return false;
		}
		
		if (HasGrid(x, y - 1)) {
			if (gridsArray2D[y - 1].grids[x].horizontalSuccessiveCount < 3) {
				return false;
			}
		} else {
			return false;
		}
		
		return true;
	}
}

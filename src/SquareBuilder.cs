using UnityEngine;

/// <summary>
/// Makes the floor being built and the pieces on offer, from the prefabs and materials of a theme
/// (themes count from 1).
/// </summary>
public class SquareBuilder : MonoBehaviour
{
	public Transform floor;

	public Square[] squares = new Square[0];

	[SerializeField]
	GameObject floorPrefab;
	[SerializeField]
	Transform floors;
	[SerializeField]
	Transform[] squarePoints;
	[SerializeField]
	GameObject[] theme01SquarePrefabs;
	[SerializeField]
	Material[] theme01Materials;
	[SerializeField]
	GameObject[] theme02SquarePrefabs;
	[SerializeField]
	Material[] theme02Materials;

	public GameObject[] GetSquarePrefabs(int theme)
	{
		return theme == 2 ? theme02SquarePrefabs : theme01SquarePrefabs;
	}

	public Material[] GetMaterials(int theme)
	{
		return theme == 2 ? theme02Materials : theme01Materials;
	}

	public void SetFloorGO(GameObject floorGO)
	{
		floor = floorGO.transform;
	}

	/// <summary>
	/// Without a temp save a new floor is made at the grids' height and new pieces are dealt; with
	/// one, the floor and pieces handed over are kept.
	/// </summary>
	public void Initialize(bool loadTempData)
	{
		if (!loadTempData)
		{
			GameObject _floorGO = Instantiate(floorPrefab) as GameObject;
			_floorGO.name = "Floor" + (GameManager.nowFloor + 1);
			_floorGO.layer = 9;
			_floorGO.transform.parent = floors;
			_floorGO.transform.localPosition = new Vector3(0, 1 * GameManager.nowFloor + 2, 0);
			floor = _floorGO.transform;

			CleanSquares(squarePoints.Length);
			int _theme = PlayerInformation.GetUsingTheme();
			for (int i = 0; i < squares.Length; i++)
			{
				SetSquare(i, Random.Range(0, GetSquarePrefabs(_theme).Length), Random.Range(0, GetMaterials(_theme).Length));
			}
		}

		// A finished floor drops one unit, to where SquareRecorder builds that floor.
		TweenPosition _tweenPosition = floor.GetComponent<TweenPosition>();
		_tweenPosition.from = floor.localPosition;
		_tweenPosition.to = floor.localPosition - new Vector3(0, 1, 0);
		_tweenPosition.ResetToBeginning();
	}

	/// <summary>
	/// The pieces of a temp save: "prefab/material" for each, split by '|'.
	/// </summary>
	public void SquaresStringDataConversionToDataAndSetSquares(string stringData)
	{
		string[] _squaresData = stringData.Split('|');
		CleanSquares(_squaresData.Length);
		for (int i = 0; i < _squaresData.Length; i++)
		{
			string[] _indexes = _squaresData[i].Split('/');
			SetSquare(i, int.Parse(_indexes[0]), int.Parse(_indexes[1]));
		}
	}

	void CleanSquares(int count)
	{
		foreach (Square _square in squares)
		{
			Destroy(_square.gameObject);
		}
		squares = new Square[count];
	}

	void SetSquare(int index, int prefabIndex, int materialIndex)
	{
		int _theme = PlayerInformation.GetUsingTheme();
		GameObject _squareGO = Instantiate(GetSquarePrefabs(_theme)[prefabIndex]) as GameObject;
		_squareGO.transform.parent = squarePoints[index];
		_squareGO.transform.localPosition = new Vector3(0, 0, 0);
		Square _square = _squareGO.GetComponent<Square>();
		_square.squarePrefabIndex = prefabIndex;
		_square.squareMaterialIndex = materialIndex;
		_square.Initialize_Simple(GetMaterials(_theme)[materialIndex]);
		squares[index] = _square;
	}
}

/*
 * Records the blocks placed on each floor of a stacked build, turns that record into a compact
 * text string and back, and rebuilds the floors in the scene from it. Recore fills floorInfos as
 * blocks are placed. DataConversionToString and StringConversionToData translate between that list
 * and a '|'- and '/'-separated string. Build then instantiates the floors either at once
 * (Build_Effect) or as a timed drop animation (Build_Effect5) that StopBuild can interrupt. The
 * field floor is shared state: it counts the recorded floors and picks the floor that new blocks
 * go to.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SquareRecorder : MonoBehaviour
{
	/// <summary>
	/// One entry per floor, in build order; index floor - 1 is the floor currently receiving
	/// blocks.
	/// </summary>
	public List<FloorInfo> floorInfos = new List<FloorInfo>();

	[SerializeField]
	private GameAnimationController gameAnimationController;

	[SerializeField]
	private GameAudio gameAudio;

	[SerializeField]
	private FloorManager floorManager;

	[SerializeField]
	private GameObject combineMeshsRoot;

	public int floor;

	public int themeIndex;

	[SerializeField]
	private GameThemeController gameThemeController;

	public string stringData;

	public List<FloorInfo> newFloorInfos;

	[SerializeField]
	private GameCamera gameCamera;

	[SerializeField]
	private SquareBuilder squareBuilder;

	[SerializeField]
	private GameObject floorPrefab;

	[SerializeField]
	private TweenPosition floorBase;

	[SerializeField]
	private Transform floors;

	[SerializeField]
	private GameObject gridsManager;

	private List<Square> squares = new List<Square>();

	private bool stopBuild;

	private GameObject tempLastFloorGO;

	/// <summary>
	/// A nowFloor above the recorded count opens a new FloorInfo and makes it current; otherwise
	/// the block joins the current, most recently opened floor.
	/// </summary>
	public void Recore(int nowFloor, GameObject square)
	{
		if (floor < nowFloor)
		{
			floor = nowFloor;
			floorInfos.Add(new FloorInfo());
			floorInfos[floor - 1].AddSquareRecordInfo(new SqaureRecordInfo(square));
		}
		else
		{
			floorInfos[floor - 1].AddSquareRecordInfo(new SqaureRecordInfo(square));
		}
	}

	public void Reset()
	{
		floorInfos.Clear();
		floor = 0;
		themeIndex = 0;
	}

	/// <summary>
	/// Output is a five-field header (two fixed name fields, floor count, "0", the player's theme)
	/// followed by floors joined by '|', blocks within a floor joined by '/'. Each block is exactly
	/// five characters: x, y, z, material index, prefab index. For example, blocks at (1,2,3) with
	/// material 4, prefab 0 and at (10,0,0) with material 1, prefab 2 give "12340/a0012".
	/// </summary>
	public string DataConversionToString(bool isTempSave)
	{
		float floorCount = 0f;
		string floorsData = string.Empty;
		bool stoppedAtEmptyFloor = false;
		for (int i = 0; i < floorInfos.Count; i++)
		{
			if (floorInfos[i].sqaureRecordInfos != null)
			{
				floorCount += 1f;
				for (int j = 0; j < floorInfos[i].sqaureRecordInfos.Count; j++)
				{
					floorsData += Int32ToString32(floorInfos[i].sqaureRecordInfos[j].localPosition.x) + Int32ToString32(floorInfos[i].sqaureRecordInfos[j].localPosition.y) + Int32ToString32(floorInfos[i].sqaureRecordInfos[j].localPosition.z) + Int32ToString32(floorInfos[i].sqaureRecordInfos[j].squareMaterialIndex) + Int32ToString32(floorInfos[i].sqaureRecordInfos[j].squarePrefabIndex);
					if (j != floorInfos[i].sqaureRecordInfos.Count - 1)
					{
						floorsData += "/";
					}
				}
			}
			else
			{
				// A floor with no block list ends the data; floors after it are not written. The
				// '|' after the previous floor is already in place.
				stoppedAtEmptyFloor = true;
				break;
			}
			if (i != floorInfos.Count - 1)
			{
				floorsData += "|";
			}
		}
		string header = string.Empty;
		if (isTempSave)
		{
			// A temporary save with no floors yields an empty string, which StringConversionToData
			// treats as no data.
			if (floorCount == 0f)
			{
				return string.Empty;
			}
			// When every floor up to the current one is stored, one more floor is counted and an
			// empty trailing field is added. This keeps an empty top floor in the saved data. If
			// the loop stopped at an empty floor, its preceding '|' already supplies that field.
			if (floorCount == GameManager.nowFloor)
			{
				floorCount += 1f;
				if (!stoppedAtEmptyFloor)
				{
					floorsData += "|";
				}
			}
		}
		header += "CreationID|";
		header += "CreationName|";
		header = header + floorCount + "|";
		header += "0|";
		header = header + PlayerInformation.GetUsingTheme() + "|";
		return header + floorsData;
	}

	/// <summary>
	/// Reverses DataConversionToString: fields 0–4 are the header and each field from index 5 on is
	/// one floor. As a side effect, floor is set to the number of floors read.
	/// </summary>
	public List<FloorInfo> StringConversionToData(string stringData, bool usePlayerTheme)
	{
		floor = 0;
		List<FloorInfo> list = new List<FloorInfo>();
		if (stringData.Length > 0)
		{
			string[] fields = stringData.Split('|');
			if (usePlayerTheme)
			{
				themeIndex = PlayerInformation.GetUsingTheme();
			}
			else
			{
				// Field 4 holds the theme written by DataConversionToString; the stored floor
				// count in field 2 is not read, as floors are counted from the fields themselves.
				themeIndex = int.Parse(fields[4]);
			}
			if (fields[5].Length > 0)
			{
				for (int i = 5; i < fields.Length; i++)
				{
					floor++;
					list.Add(new FloorInfo());
					string[] blocks = fields[i].Split('/');
					// An empty field still adds a FloorInfo, so an empty top floor survives the
					// round trip with no blocks.
					if (fields[i].Length > 0)
					{
						for (int j = 0; j < blocks.Length; j++)
						{
							// Each block is read one character per value, so every coordinate and
							// index must lie in 0–20 (digits then 'a'–'k').
							list[i - 5].AddSquareRecordInfo(new SqaureRecordInfo(new Vector3(String32ToInt32(blocks[j][0].ToString()), String32ToInt32(blocks[j][1].ToString()), String32ToInt32(blocks[j][2].ToString())), String32ToInt32(blocks[j][3].ToString()), String32ToInt32(blocks[j][4].ToString())));
						}
					}
				}
			}
		}
		return list;
	}

	/// <summary>
	/// The animated path clears earlier floors and hides the grid first. It starts the coroutine by
	/// name so that StopBuild can stop it by the same name.
	/// </summary>
	public void Build(List<FloorInfo> _floorInfos, bool isPlayAnimation, bool isLoadTempData)
	{
		if (isPlayAnimation)
		{
			stopBuild = false;
			CleanSquare();
			gridsManager.SetActive(false);
			StartCoroutine("Build_Effect5", _floorInfos);
		}
		else if (isLoadTempData)
		{
			Build_Effect(_floorInfos, isLoadTempData);
		}
		else
		{
			Build_Effect(_floorInfos, isLoadTempData);
		}
	}

	public void StopBuild()
	{
		stopBuild = true;
		// This stops the coroutine; the stopBuild flag is also checked before each floor and each
		// block.
		StopCoroutine("Build_Effect5");
		CancelInvoke("Play");
	}

	/// <summary>
	/// Builds every floor in one frame. Floor i sits at height i + 1. With temporary data, the last
	/// floor is placed one unit higher, at i + 2. Three floors therefore go to heights 1, 2 and 4,
	/// and a single floor goes to 2.
	/// </summary>
	private void Build_Effect(List<FloorInfo> _floorInfos, bool isLoadTempData)
	{
		GameObject floorGO = null;
		if (_floorInfos.Count > 0)
		{
			for (int i = 0; i < _floorInfos.Count; i++)
			{
				floorGO = Instantiate(floorPrefab) as GameObject;
				floorGO.name = "Floor" + (i + 1);
				floorGO.layer = 9;
				floorGO.transform.parent = floors;
				if (isLoadTempData)
				{
					if (_floorInfos.Count == 1)
					{
						floorGO.transform.localPosition = new Vector3(0f, 1 * i + 2, 0f);
					}
					else if (i == _floorInfos.Count - 1)
					{
						floorGO.transform.localPosition = new Vector3(0f, 1 * i + 2, 0f);
					}
					else
					{
						floorGO.transform.localPosition = new Vector3(0f, 1 * i + 1, 0f);
					}
				}
				else
				{
					floorGO.transform.localPosition = new Vector3(0f, 1 * i + 1, 0f);
				}
				floorManager.AddFloor(floorGO);
				if (_floorInfos[i].sqaureRecordInfos != null)
				{
					for (int j = 0; j < _floorInfos[i].sqaureRecordInfos.Count; j++)
					{
						SqaureRecordInfo sqaureRecordInfo = _floorInfos[i].sqaureRecordInfos[j];
						GameObject squareGO = Instantiate(squareBuilder.GetSquarePrefabs(themeIndex)[sqaureRecordInfo.squarePrefabIndex]) as GameObject;
						squareGO.transform.parent = floorGO.transform;
						squareGO.transform.localPosition = sqaureRecordInfo.localPosition;
						squareGO.GetComponent<Square>().Initialize_Simple(squareBuilder.GetMaterials(themeIndex)[sqaureRecordInfo.squareMaterialIndex]);
					}
				}
				// Only finished builds merge their block meshes. Temporary data keeps separate
				// squares so building can continue on them.
				if (!isLoadTempData)
				{
					floorGO.AddComponent<CombineChildren>().Combine();
				}
			}
		}
		else
		{
			// With no floors, one empty floor is made at height 2, the same height a single
			// temporary floor gets.
			floorGO = Instantiate(floorPrefab) as GameObject;
			floorGO.name = "Floor" + 1;
			floorGO.layer = 9;
			floorGO.transform.parent = floors;
			floorGO.transform.localPosition = new Vector3(0f, 2f, 0f);
		}
		// The last floor made is kept so SetLastFloorGOToSquareBuilder can hand it to
		// squareBuilder as the floor to build on.
		if (isLoadTempData)
		{
			tempLastFloorGO = floorGO;
		}
	}

	public void SetLastFloorGOToSquareBuilder()
	{
		squareBuilder.SetFloorGO(tempLastFloorGO);
		tempLastFloorGO = null;
	}

	/// <summary>
	/// Drops blocks one per frame, each falling from 50 units above its place over 0.5 s. The
	/// put-down sound repeats every 0.1 s from 0.5 s until DelayStop cancels it.
	/// </summary>
	private IEnumerator Build_Effect5(List<FloorInfo> _floorInfos)
	{
		gameThemeController.SetBaseFloorLayer(GameManager.tempThemeIndex, 14);
		InvokeRepeating("Play", 0.5f, 0.1f);
		int _floor = 0;
		for (int i = 0; i < _floorInfos.Count; i++)
		{
			if (stopBuild)
			{
				yield break;
			}
			_floor++;
			GameObject floorGO = Instantiate(floorPrefab) as GameObject;
			floorGO.name = "Floor" + (i + 1);
			floorGO.layer = 9;
			floorGO.transform.parent = floors;
			floorGO.transform.localPosition = new Vector3(0f, 1 * i + 1, 0f);
			// Shuffles the block order in place, so the caller's FloorInfo lists are reordered
			// too.
			_floorInfos[i].sqaureRecordInfos = RandomList(_floorInfos[i].sqaureRecordInfos, _floorInfos[i].sqaureRecordInfos.Count);
			for (int j = 0; j < _floorInfos[i].sqaureRecordInfos.Count; j++)
			{
				if (stopBuild)
				{
					yield break;
				}
				SqaureRecordInfo sqi = _floorInfos[i].sqaureRecordInfos[j];
				GameObject squareGO = Instantiate(squareBuilder.GetSquarePrefabs(themeIndex)[sqi.squarePrefabIndex]) as GameObject;
				squareGO.transform.parent = floorGO.transform;
				Square square = squareGO.GetComponent<Square>();
				square.Initialize_Simple(squareBuilder.GetMaterials(themeIndex)[sqi.squareMaterialIndex]);
				square.MoveToPosition(new Vector3(sqi.localPosition.x, 50f + sqi.localPosition.y, sqi.localPosition.z), new Vector3(sqi.localPosition.x, sqi.localPosition.y, sqi.localPosition.z), 0.5f);
				yield return null;
				if (j == _floorInfos[i].sqaureRecordInfos.Count - 1)
				{
					// The 0.5 s delay matches the drop time, so the last block has landed before
					// the floor's meshes are merged. The floors root is merged slightly later, at
					// 0.55 s.
					StartCoroutine(DalayCombineChildren(floorGO, 0.5f));
					if (i == _floorInfos.Count - 1)
					{
						StartCoroutine(DalayCombineChildren(floors.gameObject, 0.55f));
					}
				}
			}
			gameAnimationController.PlayShowRankingCreationAnimation(_floor);
		}
		gameThemeController.SetBaseFloorLayer(GameManager.tempThemeIndex, 14);
		Invoke("DelayStop", 0.5f);
	}

	private IEnumerator DalayCombineChildren(GameObject combineRoot, float dalay)
	{
		yield return new WaitForSeconds(dalay);
		combineRoot.AddComponent<CombineChildren>().Combine();
	}

	private IEnumerator DalayCombineChildren(GameObject combineRoot, GameObject floorGO, float dalay)
	{
		yield return new WaitForSeconds(dalay);
		floorGO.transform.parent = combineMeshsRoot.transform;
		combineRoot.AddComponent<CombineChildren>().Combine();
	}

	private void Play()
	{
		gameAudio.PlayPutDownSquareSound();
	}

	private void DelayStop()
	{
		CancelInvoke("Play");
	}

	/// <summary>
	/// Walks each index once and swaps it with a random index in [0, length); Random.Range excludes
	/// the upper bound for ints.
	/// </summary>
	private List<SqaureRecordInfo> RandomList(List<SqaureRecordInfo> _list, int length)
	{
		int i = 0;
		int randomIndex;
		while (i < length)
		{
			randomIndex = Random.Range(0, length);
			if (randomIndex != i)
			{
				SqaureRecordInfo temp = _list[i];
				_list[i] = _list[randomIndex];
				_list[randomIndex] = temp;
			}
			i++;
		}
		return _list;
	}

	private void SquareAddRigidbodyAndCollider()
	{
		for (int i = 0; i < squares.Count; i++)
		{
			squares[i].gameObject.AddComponent<BoxCollider>();
			squares[i].gameObject.rigidbody.isKinematic = false;
			squares[i].gameObject.rigidbody.useGravity = true;
		}
	}

	/// <summary>
	/// Iterates backward and stops at index 1, so the first child of each root is kept and all
	/// later children are destroyed.
	/// </summary>
	public void CleanSquare()
	{
		for (int i = combineMeshsRoot.transform.childCount - 1; i >= 1; i--)
		{
			Destroy(combineMeshsRoot.transform.GetChild(i).gameObject);
		}
		for (int i = floors.childCount - 1; i >= 1; i--)
		{
			Destroy(floors.GetChild(i).gameObject);
		}
		// Forces a collection and unloads assets no longer referenced after the destroyed floors.
		System.GC.Collect();
		Resources.UnloadUnusedAssets();
	}

	public void OpenGridsManager()
	{
		gridsManager.SetActive(true);
	}

	/// <summary>
	/// Any string outside "0"–"9" and "a"–"k" decodes to 0.
	/// </summary>
	private int String32ToInt32(string str32)
	{
		switch (str32)
		{
			case "0": return 0;
			case "1": return 1;
			case "2": return 2;
			case "3": return 3;
			case "4": return 4;
			case "5": return 5;
			case "6": return 6;
			case "7": return 7;
			case "8": return 8;
			case "9": return 9;
			case "a": return 10;
			case "b": return 11;
			case "c": return 12;
			case "d": return 13;
			case "e": return 14;
			case "f": return 15;
			case "g": return 16;
			case "h": return 17;
			case "i": return 18;
			case "j": return 19;
			case "k": return 20;
			default: return 0;
		}
	}

	/// <summary>
	/// Truncates toward zero, so a position of 3.7 is written as "3".
	/// </summary>
	private string Int32ToString32(float int32)
	{
		return Int32ToString32((int)int32);
	}

	/// <summary>
	/// Values outside 0–20 encode as "0", the same as zero itself.
	/// </summary>
	private string Int32ToString32(int int32)
	{
		switch (int32)
		{
			case 0: return "0";
			case 1: return "1";
			case 2: return "2";
			case 3: return "3";
			case 4: return "4";
			case 5: return "5";
			case 6: return "6";
			case 7: return "7";
			case 8: return "8";
			case 9: return "9";
			case 10: return "a";
			case 11: return "b";
			case 12: return "c";
			case 13: return "d";
			case 14: return "e";
			case 15: return "f";
			case 16: return "g";
			case 17: return "h";
			case 18: return "i";
			case 19: return "j";
			case 20: return "k";
			default: return "0";
		}
	}
}

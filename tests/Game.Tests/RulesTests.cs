/*
 * Checks the rules behind play without animation. Player records keep the best floor and store
 * values encoded per key. The checkpoint floor follows the difficulty level. Pieces fit only where
 * the grid leaves them room. Grid and tower codes are written and read back. Each fit check loads
 * a grid code into GridsManager, then asks whether one piece has a free place.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RulesTests : SceneTest
{
	[Fact]
	public void PlayerRecordsKeepTheBestFloorAndStoreValuesEncoded()
	{
		PlayerInformation.SetBestFloor(5);
		// A lower floor does not replace the best one.
		PlayerInformation.SetBestFloor(3);
		Assert.Equal(5, PlayerInformation.GetBestFloor());

		PlayerInformation.SetMoney(120);
		PlayerInformation.SetAutoCheckPoint(1);
		PlayerInformation.SetTheme(2, 1);
		Assert.Equal(1, PlayerInformation.GetUsingTheme());
		PlayerInformation.SetUsingTheme(2);
		// The stored text is encoded, so it is not the plain number.
		Assert.NotEqual("120", PlayerPrefs.GetString("Money", "0"));
		Assert.Equal(120, PlayerInformation.GetMoney());
		Assert.Equal(1, PlayerInformation.IsOwnAutoCheckPoint());
		Assert.Equal(1, PlayerInformation.IsOwnThisTheme(2));
		Assert.Equal(0, PlayerInformation.IsOwnThisTheme(3));
		Assert.Equal(1, PlayerInformation.IsOwnThisTheme(1));
		Assert.Equal(2, PlayerInformation.GetUsingTheme());
	}

	[Fact]
	public void EncodedValuesDependOnTheirKeyAndForeignTextReadsZero()
	{
		Assert.NotEqual(DataEncryption.Encryption(7, "Money"), DataEncryption.Encryption(7, "Theme02"));
		// Decoding with the wrong key, or reading plain text, yields 0.
		Assert.Equal(0, DataEncryption.Decode(DataEncryption.Encryption(7, "Money"), "Theme02"));
		PlayerPrefs.SetString("Money", "999");
		Assert.Equal(0, PlayerInformation.GetMoney());
	}

	[Fact]
	public void NextCheckPointFollowsTheDifficultyLevel()
	{
		GamePlayingMenu menu = Get<GamePlayingMenu>();
		Assert.Equal(3, PlayerInformation.GetNextCheckPointFloor());
		// Next checkpoint from the difficulty level: levels 2 and below give 3, level 3 gives 7,
		// and level 7 gives 12.
		menu.SetDiffectLevel(2);
		Assert.Equal(3, PlayerInformation.GetNextCheckPointFloor());
		menu.SetDiffectLevel(3);
		Assert.Equal(7, PlayerInformation.GetNextCheckPointFloor());
		menu.SetDiffectLevel(7);
		Assert.Equal(12, PlayerInformation.GetNextCheckPointFloor());
	}

	/// <summary>
	/// Only straight pieces get a size here; L pieces rely on their type alone.
	/// </summary>
	static Square Piece(SquareType type, int x = 0, int y = 0)
	{
		Square square = new GameObject("Piece").AddComponent<Square>();
		square.squareType = type;
		square.squareSize = new SquareSize(x, y);
		return square;
	}

	bool Fits(Square piece, params string[] rows)
	{
		GridsManager grids = Get<GridsManager>();
		grids.GridStringDataConversionToDataAndSetGrid(Grid(rows));
		return grids.FindVacancyGrid(new Square[] { piece });
	}

	[Fact]
	public void StraightPiecesFitOnlyAlongAFreeRunOfTheirSize()
	{
		string[] row = { "...###", "######", "######", "######", "######", "######" };
		string[] column = { "#####.", "#####.", "#####.", "######", "######", "######" };
		// The run of three free cells takes the 3x1 and the 1x1, but not the 1x3 or the 2x2; the
		// free column takes only the 1x3.
		Assert.True(Fits(Piece(SquareType.Square3x1, 3, 1), row));
		Assert.True(Fits(Piece(SquareType.Square1x1, 1, 1), row));
		Assert.False(Fits(Piece(SquareType.Square1x3, 1, 3), row));
		Assert.False(Fits(Piece(SquareType.Square2x2, 2, 2), row));
		Assert.True(Fits(Piece(SquareType.Square1x3, 1, 3), column));
		Assert.False(Fits(Piece(SquareType.Square3x1, 3, 1), column));
		Assert.False(Fits(Piece(SquareType.Square1x1, 1, 1), Full));
	}

	[Fact]
	public void LPiecesFitOnlyTheirOwnCorner()
	{
		string[] corner = { "#.####", "..####", "######", "######", "######", "######" };
		Assert.True(Fits(Piece(SquareType.SquareL1_3), corner));
		Assert.False(Fits(Piece(SquareType.SquareL1_2), corner));
		Assert.False(Fits(Piece(SquareType.Square3x1, 3, 1), corner));
		Assert.True(Fits(Piece(SquareType.SquareLL_4), "......", "......", "######", "######", "######", "######"));
		Assert.False(Fits(Piece(SquareType.SquareLR_3), "......", "......", "######", "######", "######", "######"));
	}

	[Fact]
	public void GridCodeIsWrittenAndReadBackAndFullCountsAbandonedCells()
	{
		GridsManager grids = Get<GridsManager>();
		string code = Grid("x#....", "######", "xxxxxx", "######", "######", "######");
		grids.GridStringDataConversionToDataAndSetGrid(code);
		Assert.Equal(code, grids.NowGridsDataConversionToString(false));
		// Passing true gives an all-free grid whatever the current cells are.
		Assert.Equal(Grid(Free), grids.NowGridsDataConversionToString(true));
		Assert.False(grids.CheckIsFull());
		grids.GridStringDataConversionToDataAndSetGrid(Grid("x#xxxx", "######", "xxxxxx", "######", "######", "######"));
		// Once no '.' remains the grid is full, so x cells count as taken.
		Assert.True(grids.CheckIsFull());
	}

	static GameObject Block(float x, float y, float z, int material, int prefab)
	{
		Square square = new GameObject("Block").AddComponent<Square>();
		square.transform.localPosition = new Vector3(x, y, z);
		square.squareMaterialIndex = material;
		square.squarePrefabIndex = prefab;
		return square.gameObject;
	}

	[Fact]
	public void TowerCodeRecordsEachFloorAndReadsBack()
	{
		SquareRecorder recorder = Get<SquareRecorder>();
		recorder.Recore(1, Block(3, 0, 12, 2, 1));
		recorder.Recore(1, Block(0, 0, 0, 0, 5));
		recorder.Recore(2, Block(20, 0, 1, 1, 17));
		// Recore adds blocks to each floor in call order, and the floor count field is 2.
		Assert.Equal("CreationID|CreationName|2|0|1|30c21/00005|k011h", recorder.DataConversionToString(false));
		GameManager.nowFloor = 2;
		string tempSave = recorder.DataConversionToString(true);
		// The temp-save form at floor 2 counts one more floor and ends with an empty floor field,
		// which reads back as a floor with null records.
		Assert.Equal("CreationID|CreationName|3|0|1|30c21/00005|k011h|", tempSave);

		List<FloorInfo> floors = recorder.StringConversionToData(tempSave.Replace("|0|1|", "|0|2|"), false);
		Assert.Equal(2, recorder.themeIndex);
		Assert.Equal(3, floors.Count);
		Assert.Null(floors[2].sqaureRecordInfos);
		SqaureRecordInfo block = floors[0].sqaureRecordInfos[0];
		Assert.Equal(new Vector3(3, 0, 12), block.localPosition);
		Assert.Equal(2, block.squareMaterialIndex);
		Assert.Equal(17, floors[1].sqaureRecordInfos[0].squarePrefabIndex);
		// Reading with true leaves themeIndex at 1 although the code says 2.
		recorder.StringConversionToData(tempSave.Replace("|0|1|", "|0|2|"), true);
		Assert.Equal(1, recorder.themeIndex);
	}

	[Fact]
	public void EmptyTowerCodesGiveNoFloors()
	{
		SquareRecorder recorder = Get<SquareRecorder>();
		// With nothing recorded, the temp-save form is empty, and the full form parses to no
		// floors.
		Assert.Equal(string.Empty, recorder.DataConversionToString(true));
		Assert.Empty(recorder.StringConversionToData(recorder.DataConversionToString(false), false));
	}
}

/*
 * Drives the play loop through the scene: a tower code is rebuilt or resumed, floors drop,
 * checkpoint and perfect floors branch off, and the game ends and resets. It also covers the
 * recorder building towers at once or animated. Each test starts an animation, advances scene time
 * with Run, then reads positions, grid text, labels and player state, so every Run must outlast
 * the tweens it waits on. Several tests write GameManager.nowFloor directly so that the animation
 * takes the branch for that floor.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameFlowTests : SceneTest
{
	/// <summary>
	/// Tower code split by '|': the third field, 2, matches the two floor fields that follow, and
	/// '/' joins the two blocks of the first floor, which the rebuild test sees as two children.
	/// </summary>
	const string TwoFloors = "CreationID|CreationName|2|0|1|00001/20012|10010";

	GameAnimationController Animation { get { return Get<GameAnimationController>(); } }

	/// <summary>
	/// FloorBase and GridsManager are asserted as mirrored values through this helper, for example
	/// -4 and 4 at floor 2.
	/// </summary>
	float Y(string name)
	{
		return Get<Transform>(name).localPosition.y;
	}

	[Fact]
	public void StartAtCheckPointRebuildsTheTowerAndHandsControlToThePlayer()
	{
		// After rebuilding two floors the game is on floor 2, and Floors holds four children at y
		// 0, 1, 2 and 4; the last is the empty floor SquareBuilder builds into.
		StartAtCheckPoint(TwoFloors, Grid("x.....", "x.....", "......", "......", "......", "......"));
		Assert.Equal(2, GameManager.nowFloor);
		Transform floors = Get<Transform>("Floors");
		Assert.Equal(new float[] { 0, 1, 2, 4 }, Enumerable.Range(0, floors.childCount).Select(i => floors.GetChild(i).localPosition.y));
		Assert.Equal(new Vector3(2, 0, 0), floors.GetChild(1).GetChild(1).localPosition);
		Assert.Equal("x.....|x.....|......|......|......|......", GridMap());
		// The base tweens in from 40 below its resting y of -4.
		Assert.Equal(-44f, Get<TweenPosition>("FloorBase").from.y);
		Assert.Equal(-4f, Y("FloorBase"));
		Assert.Equal(4f, Y("GridsManager"));
		Assert.Equal("2", Get<UILabel>("NowFloor").text);
		Assert.Equal(3, Get<SquareBuilder>().squares.Length);
		Assert.Same(floors.GetChild(3), Get<SquareBuilder>().floor);
		Assert.True(Get<PlayerControl>().enabled);
	}

	[Fact]
	public void StartFromTempSaveResumesTheFloorBeingBuiltWithItsPieces()
	{
		// A temp save joins three '+' parts: the tower code, the grid, and the pending pieces,
		// which the asserts below expect back in order with their material.
		PlayerInformation.SetTempSquareStack("CreationID|CreationName|3|0|1|00001|10010|+" + Grid(Free) + "+0/1|2/0");
		Animation.PlayStartAtCheckPointAnimation(true);
		Run(2f);
		Assert.Equal(2, GameManager.nowFloor);
		Transform floors = Get<Transform>("Floors");
		Assert.Equal(new float[] { 0, 1, 2, 4 }, Enumerable.Range(0, floors.childCount).Select(i => floors.GetChild(i).localPosition.y));
		Assert.Same(floors.GetChild(3), Get<SquareBuilder>().floor);
		Square[] squares = Get<SquareBuilder>().squares;
		Assert.Equal(new[] { SquareType.Square1x1, SquareType.Square1x3 }, squares.Select(s => s.squareType));
		Assert.Equal(1, squares[0].squareMaterialIndex);
	}

	[Fact]
	public void FinishedFloorDropsAndTheNextFloorKeepsOnlyItsBuiltCells()
	{
		StartAtCheckPoint(TwoFloors, Grid(Free));
		// The bottom row keeps three free cells; after the drop those become x, abandoned for the
		// next floor, while every built cell is free again.
		Get<GridsManager>().GridStringDataConversionToDataAndSetGrid(Grid("######", "######", "######", "######", "######", "...###"));
		Get<PlayerControl>().enabled = false;
		Transform floor = Get<SquareBuilder>().floor;
		// Floor 4 is not the default next checkpoint of 3, so play resumes with the checkpoint
		// window closed.
		GameManager.nowFloor = 4;
		Animation.PlayFloorDropAnimation();
		Run(2.5f);
		Assert.Equal("......|......|......|......|......|xxx...", GridMap());
		Assert.Same(Get<Transform>("Floors"), floor.parent);
		Assert.Equal(3f, floor.localPosition.y);
		Assert.Equal(-6f, Y("FloorBase"));
		Assert.Equal(6f, Y("GridsManager"));
		Assert.Equal("4", Get<UILabel>("NowFloor").text);
		Assert.False(Get<CheckPointWindows>().gameObject.activeSelf);
		Assert.True(Get<PlayerControl>().enabled);
	}

	[Fact]
	public void CheckPointFloorStoresTheCheckPointAndWaitsForItsWindow()
	{
		StartAtCheckPoint(TwoFloors, Grid(Free));
		Get<GridsManager>().GridStringDataConversionToDataAndSetGrid(Grid(Full));
		Get<PlayerControl>().enabled = false;
		// Floor 3 matches the next checkpoint, so the drop stores the checkpoint and opens the
		// window, and control stays off until CloseMenu.
		GameManager.nowFloor = 3;
		Animation.PlayFloorDropAnimation();
		Run(2.5f);
		CheckPointWindows window = Get<CheckPointWindows>();
		Assert.True(window.gameObject.activeSelf);
		// The stored checkpoint is the tower code, '+', and the next floor's grid; the next
		// checkpoint moves on to 7.
		Assert.Equal(TwoFloors + "+" + Grid(Free), PlayerInformation.GetSquareStackCheckPoint());
		Assert.Equal(7, PlayerInformation.GetNextCheckPointFloor());
		Assert.False(Get<PlayerControl>().enabled);
		window.CloseMenu();
		Assert.False(window.gameObject.activeSelf);
		Assert.True(Get<PlayerControl>().enabled);
	}

	[Fact]
	public void NoPieceFittingEndsTheGameAndStoresTheBestTower()
	{
		// With the grid all free, the drop abandons every cell and no piece fits, so the game ends
		// and saves the best floor and the tower code without its grid.
		StartAtCheckPoint(TwoFloors, Grid(Free));
		GameManager.nowFloor = 3;
		Animation.PlayFloorDropAnimation();
		Run(2.5f);
		Assert.Equal(3, PlayerInformation.GetBestFloor());
		Assert.Equal(TwoFloors, PlayerInformation.GetMyBestSquareStack());
		Assert.False(Get<GamePlayingMenu>().gameObject.activeSelf);
		Assert.True(Get<Transform>("CameraRig").localEulerAngles.y > 0);
	}

	[Fact]
	public void PerfectFloorFreesTheWholeGridForTheNextFloor()
	{
		StartAtCheckPoint(TwoFloors, Grid(Free));
		Get<GridsManager>().GridStringDataConversionToDataAndSetGrid(Grid(Full));
		Transform floor = Get<SquareBuilder>().floor;
		GameManager.nowFloor = 2;
		// The effect shows midway at (2.5, 2.5, 2.5); once it ends the grid is free and colliders
		// are back on, and the label stays at 2 because a perfect does not advance the floor.
		Animation.PlayPerfectAnimation();
		Run(1.15f);
		Assert.True(Get<PerfectAnimation>().gameObject.activeSelf);
		Assert.Equal(new Vector3(2.5f, 2.5f, 2.5f), Get<PerfectAnimation>().transform.localPosition);
		Run(1.5f);
		Assert.False(Get<PerfectAnimation>().gameObject.activeSelf);
		Assert.Equal(Grid(Free), Get<GridsManager>().NowGridsDataConversionToString(false));
		Assert.Same(Get<Transform>("Floors"), floor.parent);
		Assert.Equal("2", Get<UILabel>("NowFloor").text);
		Assert.True(Get<Grid>("Grid00").GetComponent<Collider>().enabled);
	}

	[Fact]
	public void KeyPForcesAPerfectWithoutDroppingTheFloor()
	{
		StartAtCheckPoint(TwoFloors, Grid(Free));
		Get<GridsManager>().GridStringDataConversionToDataAndSetGrid(Grid("x#x#x#", "######", "######", "######", "######", "######"));
		Transform floor = Get<SquareBuilder>().floor;
		// The private test flag on PerfectButton is set by reflection so that the P key press
		// below is handled.
		typeof(PerfectButton).GetField("test", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(Get<PerfectButton>(), true);
		Input.PressKey(KeyCode.P);
		Run(1.5f);
		Assert.Equal("......|......|......|......|......|......", GridMap());
		// The grid is cleared as a perfect, but the floor stays at y 4 and the base stays at -4.
		Assert.Equal(4f, floor.localPosition.y);
		Assert.Equal(-4f, Y("FloorBase"));
	}

	[Fact]
	public void GameOverThenResetReturnsToTheMainMenuWithAClearedGrid()
	{
		StartAtCheckPoint(TwoFloors, Grid("x#....", "......", "......", "......", "......", "......"));
		GameManager.nowFloor = 10;
		Animation.PlayGameOverAnimation();
		Run(1.2f);
		// Game over from floor 10 zooms Camera02 out; the camera and FloorBase2 checks allow two
		// decimal places.
		Assert.Equal(11.72f, Get<Camera>("Camera02").orthographicSize, 2);
		Assert.Equal(-7.3f, Y("FloorBase2"), 2);
		// The main menu is hidden first so that the reset can be seen to show it again at full
		// alpha.
		Get<GameMainMenu>().gameObject.SetActive(false);
		Animation.PlayGameResetAnimation();
		Run(3f);
		Assert.Equal(10.37f, Get<Camera>("Camera01").orthographicSize, 2);
		Assert.Equal(-2f, Y("FloorBase2"));
		Assert.Equal(1, Get<Transform>("Floors").childCount);
		Assert.Equal(Grid(Free), Get<GridsManager>().NowGridsDataConversionToString(false));
		Assert.Equal(2f, Y("GridsManager"));
		Assert.Equal(0f, Get<Transform>("CameraRig").localEulerAngles.y);
		Assert.True(Get<GameMainMenu>().gameObject.activeSelf);
		Assert.Equal(1f, Get<UIPanel>("GameMainMenu").alpha);
	}

	[Fact]
	public void FloorBaseGoesDownWithCollidersClosedAndComesBackUp()
	{
		Get<GridsManager>().GridStringDataConversionToDataAndSetGrid(Grid("#.....", "......", "......", "......", "......", "......"));
		Animation.PlayFloorBaseDownAnimation();
		Run(1.1f);
		Assert.Equal(-35f, Y("FloorBase"));
		Assert.False(Get<Grid>("Grid01").GetComponent<Collider>().enabled);
		Animation.PlayFloorBaseUpAnimation();
		Run(1.1f);
		Assert.Equal(-2f, Y("FloorBase"));
		// Coming back up re-enables colliders only on free cells, so the built Grid00 stays off.
		Assert.True(Get<Grid>("Grid01").GetComponent<Collider>().enabled);
		Assert.False(Get<Grid>("Grid00").GetComponent<Collider>().enabled);
	}

	[Fact]
	public void TowerIsRebuiltAtOnceAndCleanedAway()
	{
		SquareRecorder recorder = Get<SquareRecorder>();
		// With the second argument false, Build places the whole tower at once: the base plus two
		// floors at y 0, 1 and 2.
		recorder.Build(recorder.StringConversionToData(TwoFloors, true), false, false);
		Transform floors = Get<Transform>("Floors");
		Assert.Equal(new float[] { 0, 1, 2 }, Enumerable.Range(0, floors.childCount).Select(i => floors.GetChild(i).localPosition.y));
		Assert.Equal(2, floors.GetChild(1).childCount);
		// CleanSquare leaves one child each under Floors and CombineMeshsRoot.
		recorder.CleanSquare();
		Assert.Equal(1, floors.childCount);
		Assert.Equal(1, Get<Transform>("CombineMeshsRoot").childCount);
	}

	[Fact]
	public void AnimatedBuildDropsEachBlockWhileTheCameraFollows()
	{
		SquareRecorder recorder = Get<SquareRecorder>();
		// With true, the build hides GridsManager and drops each block from above y 40; after 3
		// seconds nine floors and the base stand, with the camera zoomed out.
		recorder.Build(recorder.StringConversionToData("CreationID|CreationName|9|0|1|00001|00001|00001|00001|00001|00001|00001|00001|00001", false), true, false);
		Assert.False(Get<GridsManager>().gameObject.activeSelf);
		Run(0.04f);
		Assert.True(Get<Square>().transform.localPosition.y > 40);
		Run(3f);
		Transform floors = Get<Transform>("Floors");
		Assert.Equal(10, floors.childCount);
		Assert.Equal(new Vector3(0, 0, 0), floors.GetChild(9).GetChild(0).localPosition);
		Assert.Equal(11.135f, Get<Camera>("Camera01").orthographicSize, 2);
		Assert.True(Get<Transform>("CameraRig").localEulerAngles.y > 0);
	}

	[Fact]
	public void StopBuildLeavesTheTowerUnfinished()
	{
		SquareRecorder recorder = Get<SquareRecorder>();
		recorder.Build(recorder.StringConversionToData("CreationID|CreationName|3|0|1|00001|00001|00001", false), true, false);
		Run(0.03f);
		// Stopping at 0.03 seconds leaves three children under Floors, where a finished
		// three-floor build would leave four.
		recorder.StopBuild();
		Run(1f);
		Assert.Equal(3, Get<Transform>("Floors").childCount);
	}
}

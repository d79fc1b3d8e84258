// Host: builds in code the scene that Unity would load for the game (Unity and the scene file can't
// be had): every object and component the scripts reference, prefabs and the 6 x 6 grid, with the
// [SerializeField] fields set by reflection as Unity's serializer does. Shared with the tests.
using System;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class SceneBuilder
{
	/// <summary>
	/// The two roots made by the last Build, kept so that a rebuild can destroy both trees before
	/// it makes new ones.
	/// </summary>
	static GameObject root;
	static GameObject prefabs;

	/// <summary>
	/// Builds the scene anew (the last one is destroyed) and activates it; GAME_SERVER_URL is the
	/// server's address.
	/// </summary>
	public static GameObject Build()
	{
		// On the first call both are null and nothing is destroyed. Afterwards the old trees are
		// detached and torn down first, and the engine stub drops them from the objects that
		// frames visit, so their scripts stop running before the new scene wakes.
		if (root != null)
		{
			Object.Destroy(root);
			Object.Destroy(prefabs);
		}
		root = new GameObject("Scene");
		// The scene stays inactive while it is built. AddComponent then wakes nothing, so no Awake
		// runs before the Set calls below have filled every field, and all of them run together
		// when the root is activated at the end.
		root.SetActive(false);

		// Prefabs sit outside the scene under an inactive object, so they never wake and are only
		// cloned.
		prefabs = new GameObject("Prefabs");
		prefabs.SetActive(false);
		// The floor prefab carries only a half-second position tween, which its clones copy along
		// with it.
		GameObject floorPrefab = Make("Floor", prefabs);
		Tween<TweenPosition>(floorPrefab, 0.5f);
		// This ranking-row prefab is handed to GameRankingMenu below, and Labels fills its label
		// and sprite fields.
		GameObject creationInfoPrefab = Make("CreationInfo", prefabs);
		CreationInfo creationInfo = creationInfoPrefab.AddComponent<CreationInfo>();
		Labels(creationInfo, creationInfoPrefab);

		// Both arrays are indexed [theme][i]: theme 0 uses the Theme01 assets and theme 1 the
		// Theme02 ones, so squareMaterials[1][2] is the material named Theme02Green.
		Material[][] squareMaterials = new Material[2][];
		GameObject[][] squarePrefabs = new GameObject[2][];
		// Prefab i of each theme matches the i-th SquareType value in declaration order. Each
		// prefab is named after its theme and that value's name, such as Theme01 followed by the
		// value's name.
		Array types = Enum.GetValues(typeof(SquareType));
		for (int theme = 0; theme < 2; theme++)
		{
			squareMaterials[theme] = new Material[] { Asset<Material>("Theme0" + (theme + 1) + "Red"), Asset<Material>("Theme0" + (theme + 1) + "Blue"), Asset<Material>("Theme0" + (theme + 1) + "Green") };
			squarePrefabs[theme] = new GameObject[types.Length];
			for (int i = 0; i < types.Length; i++)
			{
				GameObject prefab = Make("Theme0" + (theme + 1) + types.GetValue(i), prefabs);
				Square square = prefab.AddComponent<Square>();
				square.squareType = (SquareType)types.GetValue(i);
				// The size comes from the value's name: the first six characters are dropped and
				// the rest is split on 'x', so a rest of 2x3 gives new SquareSize(2, 3). A rest
				// without exactly one 'x' gives a null size, a name shorter than six characters
				// throws, and non-numeric parts make int.Parse throw.
				string[] size = square.squareType.ToString().Substring(6).Split('x');
				square.squareSize = size.Length == 2 ? new SquareSize(int.Parse(size[0]), int.Parse(size[1])) : null;
				Tween<TweenPosition>(prefab, 0.5f);
				prefab.AddComponent<Renderer>();
				squarePrefabs[theme][i] = prefab;
			}
		}

		GameObject managers = Make("Managers", root);
		GameManager gameManager = Make("GameManager", managers).AddComponent<GameManager>();
		// PerfectButton shares the GameManager's object and gets its gameManager field further
		// down.
		PerfectButton perfectButton = gameManager.gameObject.AddComponent<PerfectButton>();
		GameAnimationController gameAnimationController = Make("GameAnimationController", managers).AddComponent<GameAnimationController>();
		PlayerControl playerControl = Make("PlayerControl", managers).AddComponent<PlayerControl>();
		// It is disabled so that the frame loop skips its Start and Update until a script turns it
		// on.
		playerControl.enabled = false;
		GameObject recorder = Make("SquareRecorder", managers);
		// SquareRecorder and FloorManager share one object; both are passed to other scripts
		// below.
		SquareRecorder squareRecorder = recorder.AddComponent<SquareRecorder>();
		FloorManager floorManager = recorder.AddComponent<FloorManager>();
		SquareBuilder squareBuilder = Make("SquareBuilder", managers).AddComponent<SquareBuilder>();
		GameObject audio = Make("GameAudio", managers);
		GameAudio gameAudio = audio.AddComponent<GameAudio>();
		GameThemeController gameThemeController = Make("GameThemeController", managers).AddComponent<GameThemeController>();
		// The tags let scripts find these objects with FindWithTag. In the engine stub that search
		// skips inactive objects, so it finds nothing until the root is activated at the end of
		// Build.
		gameThemeController.gameObject.tag = "GameThemeController";
		GameNetwork gameNetwork = Make("GameNetwork", managers).AddComponent<GameNetwork>();
		gameNetwork.gameObject.tag = "GameNetwork";
		Make("ChooseSystemLanguage", managers).AddComponent<ChooseSystemLanguage>();

		GameObject cameraRig = Make("CameraRig", root);
		CameraRotate cameraRotate = cameraRig.AddComponent<CameraRotate>();
		GameCamera gameCamera = cameraRig.AddComponent<GameCamera>();
		Camera camera01 = MakeCamera("Camera01", cameraRig);
		Camera camera02 = MakeCamera("Camera02", cameraRig);
		// The blur sits on the first camera and starts disabled; GameCamera receives it.
		Blur blur = camera01.gameObject.AddComponent<Blur>();
		blur.enabled = false;

		// movePoint carries the whole tower; floorBase2 lowers it for a finished tower, floorBase
		// drops it a floor at a time, and floors and grids are the tower's own.
		TweenPosition movePoint = Tween<TweenPosition>(Make("MovePoint", root), 1f);
		// Two fogs ride on movePoint, Fog01 and Fog02. Each has a material of its own name and a
		// TransparentControl, and they are passed as one array to GameAnimationController.
		TransparentControl[] fogs = new TransparentControl[2];
		for (int i = 0; i < fogs.Length; i++)
		{
			GameObject fog = Make("Fog0" + (i + 1), movePoint.gameObject);
			fog.AddComponent<Renderer>().material = Asset<Material>("Fog0" + (i + 1));
			fogs[i] = fog.AddComponent<TransparentControl>();
		}
		TweenPosition particle = Tween<TweenPosition>(Make("Theme01_ParticleSystem", movePoint.gameObject), 1f);
		// Only the end point is set, 10 units below the parent's origin; the start keeps the
		// tween's default.
		particle.to = new Vector3(0, -10, 0);
		// Offsets stack down the chain. FloorBase2 sits 2 below MovePoint and FloorBase 2 below
		// that, so FloorBase is 4 below MovePoint, and GridsManager, 2 above FloorBase, ends up 2
		// below MovePoint.
		TweenPosition floorBase2 = Tween<TweenPosition>(Make("FloorBase2", movePoint.gameObject, 0, -2, 0), 1f);
		TweenPosition floorBase = Tween<TweenPosition>(Make("FloorBase", floorBase2.gameObject, 0, -2, 0), 0.5f);
		GameObject floors = Make("Floors", floorBase.gameObject);
		GameObject baseFloor = Make("BaseFloor", floors);
		GameObject[] themeBases = new GameObject[] { Make("Theme01Base", baseFloor), Make("Theme02Base", baseFloor) };
		// Only the first theme's base shows at start; both bases go to GameThemeController as
		// baseFloors.
		themeBases[1].SetActive(false);
		GameObject combineMeshsRoot = Make("CombineMeshsRoot", floorBase.gameObject);
		Make("CombinedBase", combineMeshsRoot);
		PerfectAnimation perfectAnimation = Make("PerfectAnimation", floorBase.gameObject).AddComponent<PerfectAnimation>();
		// It is kept inactive, so its Awake waits until something activates it.
		perfectAnimation.gameObject.SetActive(false);

		GameObject grids = Make("GridsManager", floorBase.gameObject, 0, 2, 0);
		GridsManager gridsManager = grids.AddComponent<GridsManager>();
		gridsManager.gridsRootScale = Tween<TweenScale>(grids, 0.5f);
		gridsManager.gridsArray2D = new Array2D[6];
		// This is the 6 x 6 board. Cell (x, y) is named Grid + y + x, for example Grid25 for y =
		// 2, x = 5. It sits at local (x, 0, y), so rows run along z, and it is stored as
		// gridsArray2D[y].grids[x].
		for (int y = 0; y < 6; y++)
		{
			gridsManager.gridsArray2D[y] = new Array2D();
			gridsManager.gridsArray2D[y].grids = new Grid[6];
			for (int x = 0; x < 6; x++)
			{
				GameObject cell = Make("Grid" + y + x, grids, x, 0, y);
				GameObject gridGO = Make("GridGO", cell);
				gridGO.AddComponent<Renderer>();
				gridGO.AddComponent<MeshFilter>();
				cell.AddComponent<BoxCollider>();
				// Each cell's own tween moves it one unit straight down from its place, for
				// example from (3, 0, 4) to (3, -1, 4).
				TweenPosition down = Tween<TweenPosition>(cell, 0.5f);
				down.from = new Vector3(x, 0, y);
				down.to = new Vector3(x, -1, y);
				Grid grid = cell.AddComponent<Grid>();
				// Set reaches gridGO whether or not the field is public, but the name must match a
				// field declared on Grid itself.
				Set(grid, "gridGO", gridGO);
				gridsManager.gridsArray2D[y].grids[x] = grid;
			}
		}
		// In all three arrays, index 0 holds the Theme01 asset and index 1 the Theme02 one. The
		// grids start with the index 0 set, while the root is still inactive and before any Awake.
		Material[] floor00Materials = new Material[] { Asset<Material>("Theme01Floor00"), Asset<Material>("Theme02Floor00") };
		Material[] floorOtherMaterials = new Material[] { Asset<Material>("Theme01FloorOther"), Asset<Material>("Theme02FloorOther") };
		Mesh[] gridMeshes = new Mesh[] { Asset<Mesh>("Theme01Grid"), Asset<Mesh>("Theme02Grid") };
		gridsManager.SetAllGridsMaterialAndMesh(floor00Materials[0], floorOtherMaterials[0], gridMeshes[0]);

		GameObject ui = Make("UI Root", root);
		GameObject squarePoints = Make("SquarePoints", ui);
		// Three points on one row, 200 units apart at y = -300, are given to SquareBuilder as
		// squarePoints.
		Transform[] points = new Transform[] { Make("SquarePoint0", squarePoints, -200, -300, 0).transform, Make("SquarePoint1", squarePoints, 0, -300, 0).transform, Make("SquarePoint2", squarePoints, 200, -300, 0).transform };

		GameObject mainMenu = Make("GameMainMenu", ui);
		GameMainMenu gameMainMenu = mainMenu.AddComponent<GameMainMenu>();
		// Panel adds a UIPanel to the menu and returns a 0.3 s alpha tween on it, which becomes
		// the menu's tweenAlpha.
		Set(gameMainMenu, "tweenAlpha", Panel(mainMenu));

		GameObject playingMenu = Make("GamePlayingMenu", ui);
		GamePlayingMenu gamePlayingMenu = playingMenu.AddComponent<GamePlayingMenu>();
		CheckPointWindows checkPointWindows = Make("CheckPointWindows", playingMenu).AddComponent<CheckPointWindows>();
		// Both this window and the playing menu start inactive, so the window wakes only once both
		// have been activated.
		checkPointWindows.gameObject.SetActive(false);
		playingMenu.SetActive(false);

		GameObject rankingMenu = Make("GameRankingMenu", ui);
		// It is tagged like the managers, but it is inactive at the end of Build, so FindWithTag
		// in the engine stub cannot find it until it is shown.
		rankingMenu.tag = "GameRankingMenu";
		GameRankingMenu gameRankingMenu = rankingMenu.AddComponent<GameRankingMenu>();
		GameObject cullContent = Make("UICullContent", rankingMenu);
		CreationInfo myCreationInfo = Make("MyCreationInfo", rankingMenu).AddComponent<CreationInfo>();
		Labels(myCreationInfo, myCreationInfo.gameObject);
		GameObject showCreationMenu = Make("GameShowCreationMenu", ui);
		GameShowCreationMenu gameShowCreationMenu = showCreationMenu.AddComponent<GameShowCreationMenu>();
		Set(gameShowCreationMenu, "tweenAlpha", Panel(showCreationMenu), "creationName_UILabel", Label("CreationName", showCreationMenu), "height_UILabel", Label("Height", showCreationMenu));
		showCreationMenu.SetActive(false);
		// The names here must match GameRankingMenu's fields exactly, including waittingForData.
		// The UICullContent is added while the root is inactive, so it too wakes later.
		Set(gameRankingMenu, "uiCullContentGO", cullContent, "tweenAlpha", Panel(rankingMenu), "creationInfoPrefab", creationInfoPrefab, "waittingForData", Make("WaittingForData", rankingMenu), "getDataFail", Make("GetDataFail", rankingMenu), "finished", Make("Finished", rankingMenu), "squareRecorder", squareRecorder, "gameShowCreationMenu", gameShowCreationMenu, "myCreationInfo", myCreationInfo, "uiCullContent", cullContent.AddComponent<UICullContent>());
		rankingMenu.SetActive(false);

		GameObject permanent = Make("PermanentUI", ui);
		PermanentUI permanentUI = permanent.AddComponent<PermanentUI>();
		permanentUI.money_UILabel = Label("Money", permanent);
		// Fade adds a half-second alpha tween that starts at 0 to the label's own object and
		// returns it, so each label gets its own tween.
		permanentUI.money_TweenAlpha = Fade(permanentUI.money_UILabel);
		permanentUI.addMoney_UILabel = Label("AddMoney", permanent);
		permanentUI.addMoney_TweenAlpha = Fade(permanentUI.addMoney_UILabel);

		GameObject flash = Make("FlashButton", ui);
		FlashButton flashButton = flash.AddComponent<FlashButton>();
		flashButton.normalColor = Color.white;
		flashButton.flashColor = new Color(1f, 0.8f, 0f, 1f);
		flashButton.uiSprite01 = Make("Sprite01", flash).AddComponent<UISprite>();
		flashButton.uiSprite02 = Make("Sprite02", flash).AddComponent<UISprite>();
		flashButton.uiLabel01 = Label("Label01", flash);
		flashButton.uiLabel02 = Label("Label02", flash);

		GameTutorial gameTutorial = Make("GameTutorial", ui).AddComponent<GameTutorial>();
		GameObject tutorial02 = Make("Tutorial02", gameTutorial.gameObject);
		// Tutorial02 starts hidden under GameTutorial, which receives it below.
		tutorial02.SetActive(false);

		UILabel nowFloorLabel = Label("NowFloor", playingMenu);
		UILabel tipsLabel = Label("Tips", playingMenu);
		// These fades are added but not kept; only the labels themselves are passed to
		// GamePlayingMenu.
		Fade(nowFloorLabel);
		Fade(tipsLabel);
		// The wiring runs only once every object exists, because components point at each other:
		// GameManager holds GameAnimationController and GameAnimationController holds GameManager.
		Set(gamePlayingMenu, "checkPointWindows", checkPointWindows, "nowFloor_UILabel", nowFloorLabel, "tips_UILabel", tipsLabel, "tempSaveButton", Make("TempSaveButton", playingMenu));
		Set(checkPointWindows, "squareRecorder", squareRecorder, "gridsManager", gridsManager);
		Set(gameManager, "gameAnimationController", gameAnimationController, "gridsManager", gridsManager, "squareBuilder", squareBuilder, "squareRecorder", squareRecorder, "gamePlayingMenu", gamePlayingMenu, "playerControl", playerControl);
		Set(perfectButton, "gameManager", gameManager);
		Set(squareBuilder, "floorPrefab", floorPrefab, "floors", floors.transform, "squarePoints", points, "theme01SquarePrefabs", squarePrefabs[0], "theme01Materials", squareMaterials[0], "theme02SquarePrefabs", squarePrefabs[1], "theme02Materials", squareMaterials[1]);
		// Here gridsManager gets the grids GameObject rather than its GridsManager component, and
		// floorBase gets the TweenPosition. Each value must fit the field's type, or SetValue
		// throws.
		Set(squareRecorder, "gameAnimationController", gameAnimationController, "gameAudio", gameAudio, "floorManager", floorManager, "combineMeshsRoot", combineMeshsRoot, "gameThemeController", gameThemeController, "gameCamera", gameCamera, "squareBuilder", squareBuilder, "floorPrefab", floorPrefab, "floorBase", floorBase, "floors", floors.transform, "gridsManager", grids);
		Set(gameAudio, "audioSource", audio.AddComponent<AudioSource>(), "floorUpClip", Asset<AudioClip>("FloorUp"), "putDownSquareClip", Asset<AudioClip>("PutDownSquare"));
		Set(gameThemeController, "gridsManager", gridsManager, "floor00Materials", floor00Materials, "floorOtherMaterials", floorOtherMaterials, "gridMeshes", gridMeshes, "baseFloors", themeBases);
		// When GAME_SERVER_URL is unset, the network script gets a fixed local address.
		Set(gameNetwork, "serverUrl", Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:8080/");
		// zoomSpeed is passed as a boxed float, so the field it lands in must be a float.
		Set(gameCamera, "myCamera", camera01, "camera02", camera02, "zoomSpeed", 1f, "blur", blur);
		Set(gameTutorial, "tutorial02", tutorial02);
		Set(perfectAnimation, "tweenScale", Tween<TweenScale>(perfectAnimation.gameObject, 0.5f));
		Set(gameAnimationController, "gameManager", gameManager, "playerControl", playerControl, "gridsManager", gridsManager, "squareBuilder", squareBuilder, "floorBase", floorBase, "floorBase2", floorBase2, "floors", floors.transform, "gameCamera", gameCamera, "movePoint", movePoint, "gameMainMenu", gameMainMenu, "gamePlayingMenu", gamePlayingMenu, "gameRankingMenu", gameRankingMenu, "squareRecorder", squareRecorder, "fog_transparentControls", fogs, "gameAudio", gameAudio, "perfectAnimation", perfectAnimation, "cameraRotate", cameraRotate, "theme01_ParticleSystem_TweenPosition", particle, "gameTutorial", gameTutorial);

		// Activating the root walks the tree and calls Awake on each component whose chain of
		// parents is all active. Objects left inactive above wake only when something activates
		// them later.
		root.SetActive(true);
		return root;
	}

	/// <summary>
	/// Makes a named child of parent at the given local position. The position is set after
	/// parenting, and under an inactive parent the stub's SetParent wakes nothing.
	/// </summary>
	static GameObject Make(string name, GameObject parent, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	/// <summary>
	/// Assets are plain objects that carry only a name; nothing is loaded.
	/// </summary>
	static T Asset<T>(string name) where T : Object, new()
	{
		T asset = new T();
		asset.name = name;
		return asset;
	}

	/// <summary>
	/// Tweens wait disabled, as NGUI's do in a scene, until a script plays them.
	/// </summary>
	static T Tween<T>(GameObject go, float duration) where T : UITweener, new()
	{
		T tween = go.AddComponent<T>();
		tween.duration = duration;
		tween.enabled = false;
		return tween;
	}

	/// <summary>
	/// Both cameras get the same orthographic size and a one-second TweenOrthoSize, which starts
	/// disabled like every tween here.
	/// </summary>
	static Camera MakeCamera(string name, GameObject parent)
	{
		Camera camera = Make(name, parent).AddComponent<Camera>();
		camera.orthographicSize = 10.37f;
		Tween<TweenOrthoSize>(camera.gameObject, 1f);
		return camera;
	}

	static TweenAlpha Panel(GameObject menu)
	{
		menu.AddComponent<UIPanel>();
		return Tween<TweenAlpha>(menu, 0.3f);
	}

	static UILabel Label(string name, GameObject parent)
	{
		return Make(name, parent).AddComponent<UILabel>();
	}

	static TweenAlpha Fade(UILabel label)
	{
		TweenAlpha fade = Tween<TweenAlpha>(label.gameObject, 0.5f);
		fade.from = 0;
		return fade;
	}

	/// <summary>
	/// Gives a CreationInfo four labels (Rank, Name, Height, Nice) and a Bg sprite, all made as
	/// children of row.
	/// </summary>
	static void Labels(CreationInfo creationInfo, GameObject row)
	{
		Set(creationInfo, "rank_UILabel", Label("Rank", row), "creationName_UILabel", Label("Name", row), "height_UILabel", Label("Height", row), "nice_UILabel", Label("Nice", row), "bg_UISprite", Make("Bg", row).AddComponent<UISprite>());
	}

	/// <summary>
	/// Sets fields by name, public or not, as pairs of name and value.
	/// </summary>
	static void Set(object target, params object[] fields)
	{
		// Values sit right after their names, so an odd count throws IndexOutOfRangeException on
		// the last name. GetField searches only the target's runtime type, so a name it lacks
		// there, including a private field declared on a base class, yields null and a
		// NullReferenceException.
		for (int i = 0; i < fields.Length; i += 2)
		{
			target.GetType().GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, fields[i + 1]);
		}
	}
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays a new player (a fresh PlayerPrefs file) in a new scene, built as the host does.
/// </summary>
public abstract class SceneTest
{
	protected GameObject scene;

	protected SceneTest()
	{
		NewPlayer("en_US.UTF-8");
		GameManager.nowFloor = 0;
		GameManager.tempThemeIndex = 1;
		scene = SceneBuilder.Build();
	}

	protected static void NewPlayer(string lang)
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.GetTempFileName());
		Environment.SetEnvironmentVariable("LANG", lang);
	}

	protected static void Run(float seconds)
	{
		Application.RunFrames(seconds);
	}

	protected T Get<T>(string name = null) where T : Component
	{
		return All<T>(scene.transform).First(c => name == null || c.name == name);
	}

	protected static IEnumerable<T> All<T>(Transform t)
	{
		return t.gameObject.GetComponents<T>().Concat(Enumerable.Range(0, t.childCount).SelectMany(i => All<T>(t.GetChild(i))));
	}

	/// <summary>
	/// The grid code of rows y = 0 to 5: '.' free, '#' occupied, 'x' abandoned.
	/// </summary>
	protected static string Grid(params string[] rows)
	{
		return string.Join("|", rows.Select(r => string.Join("/", r.Select(c => c == '.' ? "00" : c == '#' ? "10" : "11"))));
	}

	protected static readonly string[] Full = { "######", "######", "######", "######", "######", "######" };
	protected static readonly string[] Free = { "......", "......", "......", "......", "......", "......" };

	protected string GridMap()
	{
		return string.Join("|", Get<GridsManager>().gridsArray2D.Select(row => string.Concat(row.grids.Select(g => g.abandoned ? 'x' : g.occupy ? '#' : '.'))));
	}

	/// <summary>
	/// Stores a checkpoint of the given floors and grid, and starts the game from it.
	/// </summary>
	protected void StartAtCheckPoint(string tower, string grid)
	{
		PlayerInformation.SetSquareStackCheckPoint(tower + "+" + grid);
		Get<GameAnimationController>().PlayStartAtCheckPointAnimation(false);
		Run(2f);
	}
}

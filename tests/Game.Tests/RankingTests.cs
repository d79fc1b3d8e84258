/*
 * Runs the ranking menu against a game server process started once per test class. Each test
 * points GameNetwork at that server, posts towers by opening the ranking as freshly set-up
 * players, then reads the row widgets built under UICullContent. The server is shared, so towers
 * posted by earlier tests may already be listed.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Starts the game server stand-in on a free port of this machine for the ranking tests.
/// </summary>
public class GameServerFixture : IDisposable
{
	public readonly string url;
	readonly Process server;

	public GameServerFixture()
	{
		// Binding to port 0 lets the system assign a free port, which is read and released before
		// the server is started on it.
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		server = Process.Start(new ProcessStartInfo("dotnet", "GameServer.dll " + port) { WorkingDirectory = AppContext.BaseDirectory, RedirectStandardOutput = true });
		// Blocks until the server writes its first line, so no test sends a request before that.
		server.StandardOutput.ReadLine();
		url = "http://127.0.0.1:" + port + "/";
	}

	public void Dispose()
	{
		// xUnit calls this once, after the last test of the class.
		server.Kill();
	}
}

public class RankingTests : SceneTest, IClassFixture<GameServerFixture>
{
	readonly GameServerFixture server;

	/// <summary>
	/// xUnit builds a new instance for every test, so the server address is set again before each
	/// one.
	/// </summary>
	public RankingTests(GameServerFixture server)
	{
		this.server = server;
		SetServer(server.url);
	}

	void SetServer(string url)
	{
		typeof(GameNetwork).GetField("serverUrl", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Get<GameNetwork>(), url);
	}

	GameRankingMenu OpenRanking()
	{
		GameRankingMenu menu = Get<GameRankingMenu>();
		menu.FadeInMenu();
		menu.GetDataFromNetwork();
		Run(0.1f);
		return menu;
	}

	/// <summary>
	/// Starts a new player with an English locale, sets the name, best floor and tower, and opens
	/// the ranking, which sends them.
	/// </summary>
	void PostTower(string name, int floor, string tower)
	{
		NewPlayer("en_US.UTF-8");
		PlayerInformation.SetPlayerName(name);
		PlayerInformation.SetBestFloor(floor);
		PlayerInformation.SetMyBestSquareStack(tower);
		OpenRanking();
	}

	CreationInfo[] Rows()
	{
		return All<CreationInfo>(Get<Transform>("UICullContent")).ToArray();
	}

	string Text(CreationInfo row, string label)
	{
		return All<UILabel>(row.transform).First(l => l.name == label).text;
	}

	[Fact]
	public void RankingListsEveryTowerHighestFirstWithThePlayersOwnRow()
	{
		PostTower("Ann", 40, "CreationID|CreationName|2|0|2|00001|00000");
		PostTower("Bob", 30, "CreationID|CreationName|1|0|1|00001");
		string id = PlayerInformation.GetPlayerNetworkID();
		OpenRanking();
		Assert.Equal(id, PlayerInformation.GetPlayerNetworkID());
		Assert.True(Get<Transform>("Finished").gameObject.activeSelf);
		CreationInfo[] rows = Rows();
		int[] heights = rows.Select(r => int.Parse(Text(r, "Height"))).ToArray();
		Assert.Equal(heights.OrderByDescending(h => h), heights);
		int own = Array.FindIndex(rows, r => Text(r, "Name") == "Bob");
		int other = Array.FindIndex(rows, r => Text(r, "Name") == "Ann");
		// The player with the lower tower is ranked below the other one, and only that row carries
		// the highlight tint.
		Assert.True(own > other);
		Assert.Equal(new Color(0.3764f, 0.7098f, 0.9725f, 0.6117f), All<UISprite>(rows[own].transform).First().color);
		Assert.Equal(Color.white, All<UISprite>(rows[other].transform).First().color);
		CreationInfo mine = Get<CreationInfo>("MyCreationInfo");
		// The own-row rank is 1-based: row index plus one.
		Assert.Equal((own + 1).ToString(), Text(mine, "Rank"));
		Assert.Equal("30", Text(mine, "Height"));
	}

	[Fact]
	public void PlayerWithoutATowerIsNotRankedAndADownServerShowsTheFailure()
	{
		OpenRanking();
		// A network ID is assigned even when no tower is posted, and that player's rank shows the
		// not-ranked text.
		Assert.NotEqual(string.Empty, PlayerInformation.GetPlayerNetworkID());
		Assert.Equal("未上榜", Text(Get<CreationInfo>("MyCreationInfo"), "Rank"));
		Get<GameRankingMenu>().CloseMenu();
		// Port 1 is expected to refuse the request, so the failure panel shows and no rows are
		// built.
		SetServer("http://127.0.0.1:1/");
		OpenRanking();
		Assert.True(Get<Transform>("GetDataFail").gameObject.activeSelf);
		Assert.False(Get<Transform>("WaittingForData").gameObject.activeSelf);
		Assert.Empty(Rows());
	}

	[Fact]
	public void RankedTowerIsBuiltAndShownThenTheRankingComesBack()
	{
		PostTower("Cid", 2, "CreationID|CreationName|2|0|2|00001/20012|10010");
		CreationInfo row = Rows().First(r => Text(r, "Name") == "Cid");
		row.Create();
		Run(0.1f);
		Assert.False(Get<GameRankingMenu>().gameObject.activeSelf);
		Assert.Equal("Cid", Get<UILabel>("CreationName").text);
		Assert.Equal("2", Get<UILabel>("Height").text);
		// The theme field of the posted code, 2, selects the materials used to show the tower.
		Assert.Equal(2, GameManager.tempThemeIndex);
		Assert.Equal("Theme02Floor00", Get<GridsManager>().floor00Material.name);
		Run(2f);
		Transform floors = Get<Transform>("Floors");
		Assert.Equal(3, floors.childCount);
		Assert.Contains(All<Square>(floors.GetChild(1)), s => s.name == "Theme02Square1x2(Clone)");
		Get<GameAnimationController>().PlayShowCreationMenuToRaningMenuAnimation();
		Run(1.5f);
		Assert.True(Get<GameRankingMenu>().gameObject.activeSelf);
		// Going back to the ranking clears the shown tower down to one child under Floors.
		Assert.Equal(1, floors.childCount);
		Assert.True(Get<GridsManager>().gameObject.activeSelf);
	}

	[Fact]
	public void UnknownTowerFailsQuietly()
	{
		GameRankingMenu menu = OpenRanking();
		// An unknown ID leaves the ranking open and builds nothing.
		menu.StartCoroutine(Get<GameNetwork>().GetOneCreation(menu, "nobody"));
		Run(1f);
		Assert.True(menu.gameObject.activeSelf);
		Assert.False(Get<GameShowCreationMenu>().gameObject.activeSelf);
		Assert.Equal(1, Get<Transform>("Floors").childCount);
	}
}

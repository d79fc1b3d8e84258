/*
 * Checks the on-screen parts around play: the language picked on first run, the playing menu's
 * floor, tips and delayed temp-save button, money gain labels, the flashing button, and both
 * cameras' zoom and blur.
 */
using UnityEngine;
using Xunit;

public class HudTests : SceneTest
{
	[Fact]
	public void FirstRunPicksChineseForAChineseSystemAndALaterRunKeepsIt()
	{
		NewPlayer("zh_CN.UTF-8");
		// The first build picks the language from the system locale; a later build under an
		// English locale keeps it, because the choice is already stored.
		scene = SceneBuilder.Build();
		Assert.Equal("简体中文", Localization.language);
		System.Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
		scene = SceneBuilder.Build();
		Assert.Equal("简体中文", Localization.language);
	}

	[Fact]
	public void FirstRunPicksEnglishForAnyOtherSystem()
	{
		NewPlayer("fr_FR.UTF-8");
		scene = SceneBuilder.Build();
		Assert.Equal("English", Localization.language);
	}

	[Fact]
	public void PlayingMenuShowsTheFloorTipsAndTempSaveButtonThenResets()
	{
		GamePlayingMenu menu = Get<GamePlayingMenu>();
		GameObject tempSave = Get<Transform>("TempSaveButton").gameObject;
		menu.OpenMenu();
		// The temp-save button is still hidden at 0.5 seconds and has appeared by 1.1 seconds.
		Run(0.5f);
		Assert.True(menu.gameObject.activeSelf);
		Assert.False(tempSave.activeSelf);
		Run(0.6f);
		Assert.True(tempSave.activeSelf);
		menu.SetNowFloor(4);
		bool continued = false;
		// The continuation runs before SetNowFloor returns.
		menu.SetNowFloor(4, () => continued = true, true);
		Assert.True(continued);
		Localization.language = "简体中文";
		menu.SetTips();
		Assert.Equal("4", Get<UILabel>("NowFloor").text);
		Assert.Equal("下一个检查点在第 3 层", Get<UILabel>("Tips").text);
		Run(0.6f);
		Assert.Equal(1f, Get<UILabel>("Tips").color.a);
		menu.CloseMenu();
		Assert.False(menu.gameObject.activeSelf);
		Assert.Equal(string.Empty, Get<UILabel>("NowFloor").text);
		Assert.False(Get<UILabel>("Tips").gameObject.activeSelf);
	}

	[Fact]
	public void MoneyShowsAGainALossAndNoChange()
	{
		PermanentUI ui = Get<PermanentUI>();
		ui.CloseAddMoneyUI();
		ui.SetMoney(10, 5);
		Assert.Equal("+5", ui.addMoney_UILabel.text);
		Assert.True(ui.addMoney_UILabel.gameObject.activeSelf);
		ui.SetMoney(8, -2);
		Assert.Equal("-2", ui.addMoney_UILabel.text);
		// With one argument only the total changes, and the last gain label is left as it was.
		ui.SetMoney(9);
		Assert.Equal("9", ui.money_UILabel.text);
		Assert.Equal("-2", ui.addMoney_UILabel.text);
	}

	[Fact]
	public void FlashButtonAlternatesColoursUntilItIsHidden()
	{
		FlashButton button = Get<FlashButton>();
		button.ActiveFlashButton();
		Run(0.52f);
		Assert.Equal(button.normalColor, button.uiLabel02.color);
		Run(0.5f);
		Assert.Equal(button.flashColor, button.uiSprite01.color);
		// Hiding the button stops its Unity coroutines, so its colours freeze.
		button.gameObject.SetActive(false);
		Run(0.5f);
		Color last = button.uiLabel01.color;
		Run(1f);
		Assert.Equal(last, button.uiLabel01.color);
	}

	[Fact]
	public void CameraZoomsAndResetsBothCamerasAndSwitchesBlur()
	{
		GameCamera gameCamera = Get<GameCamera>();
		gameCamera.Zoom(15f);
		gameCamera.OpenBlurEffect();
		Run(1.1f);
		Assert.Equal(15f, Get<Camera>("Camera01").orthographicSize);
		Assert.Equal(15f, Get<Camera>("Camera02").orthographicSize);
		Assert.True(Get<Blur>().enabled);
		gameCamera.Reset();
		gameCamera.CloseBlurEffect();
		Run(1.1f);
		Assert.Equal(10.37f, Get<Camera>("Camera02").orthographicSize);
		Assert.False(Get<Blur>().enabled);
	}
}

using UnityEngine;

/// <summary>
/// Holds the floor being played and the theme shown, and decides after each new floor whether the
/// game goes on.
/// </summary>
public class GameManager : MonoBehaviour
{
	public static int nowFloor;

	// 1 is the original theme.
	public static int tempThemeIndex = 1;

	[SerializeField]
	GameAnimationController gameAnimationController;
	[SerializeField]
	GridsManager gridsManager;
	[SerializeField]
	SquareBuilder squareBuilder;
	[SerializeField]
	SquareRecorder squareRecorder;
	[SerializeField]
	GamePlayingMenu gamePlayingMenu;
	[SerializeField]
	PlayerControl playerControl;

	public void ForcePerfect()
	{
		gameAnimationController.PlayPerfectAnimation(true);
	}

	/// <summary>
	/// While a piece on offer still fits, the HUD takes the new floor and hands control back;
	/// otherwise the game is over and a new best tower is stored.
	/// </summary>
	public void CheckNewFloorHasVacant()
	{
		if (gridsManager.FindVacancyGrid(squareBuilder.squares))
		{
			gamePlayingMenu.SetNowFloor(nowFloor, playerControl.OpenPlayerController);
		}
		else
		{
			if (nowFloor > PlayerInformation.GetBestFloor())
			{
				PlayerInformation.SetMyBestSquareStack(squareRecorder.DataConversionToString(false));
				PlayerInformation.SetBestFloor(nowFloor);
			}
			gamePlayingMenu.CloseMenu();
			gameAnimationController.PlayGameOverAnimation();
		}
	}
}

/*
 * Drives the in-game overlay: the current-floor label, the next-checkpoint tip and a delayed
 * temporary-save button. It also turns the floor reached into a stored difficulty level. Its
 * difficulty thresholds match PlayerInformation.GetNextCheckPointFloor, so reaching the stored
 * checkpoint floor raises the level and moves the next checkpoint higher.
 */
using UnityEngine;

public class GamePlayingMenu : MonoBehaviour
{

	[SerializeField]
	CheckPointWindows checkPointWindows;
	[SerializeField]
	UILabel nowFloor_UILabel;

	bool nowFloorIsShowing;

	[SerializeField]
	UILabel tips_UILabel;

	[SerializeField]
	GameObject tempSaveButton;

	/// <summary>
	/// Opens the menu.
	/// </summary>
	public void OpenMenu()
	{
        HideTempSaveButton();
        // Cancelling first stops a pending call from an earlier open from showing the button
        // before this open's full second has passed.
        CancelInvoke("ShowTempSaveButton");
        Invoke("ShowTempSaveButton", 1);
		this.gameObject.SetActive(true);
	}

	/// <summary>
	/// Closes the menu.
	/// </summary>
	public void CloseMenu()
	{
		this.gameObject.SetActive(false);
		ResetMenu();
	}

	/// <summary>
	/// Resets the menu.
	/// </summary>
	public void ResetMenu()
	{
		// Clearing the flag lets the next SetNowFloor replay the label's fade-in.
		nowFloorIsShowing = false;

		tips_UILabel.gameObject.SetActive(false);
		tips_UILabel.text=string.Empty;
		nowFloor_UILabel.gameObject.SetActive(false);
		nowFloor_UILabel.text = string.Empty;
	}

	/// <summary>
	/// Sets the now floor.
	/// </summary>
	public void SetNowFloor(int nowFloor)
	{
		if (!nowFloorIsShowing)
		{
			nowFloorIsShowing = true;

			nowFloor_UILabel.gameObject.SetActive(true);
			TweenAlpha _tweenAlpha = nowFloor_UILabel.GetComponent<TweenAlpha>();
			_tweenAlpha.ResetToBeginning();
			_tweenAlpha.Play();//顯示文字
		}
		nowFloor_UILabel.text= nowFloor.ToString();
	}

	public void SetNextCheckPointFloor(int nowFloor)
	{
		// Integer Random.Range excludes its maximum, so this adds 5, 6 or 7.
		nextCheckPointFloor = nowFloor + Random.Range(5, 8);
	}

	int nextCheckPointFloor;

	/// <summary>
	/// Sets the now floor.
	/// </summary>
	public void SetNowFloor(int nowFloor, System.Action callBack, bool dontShowCheckPointWindows = false)
	{
		if (!nowFloorIsShowing)
		{
			nowFloorIsShowing = true;

			nowFloor_UILabel.gameObject.SetActive(true);
			TweenAlpha _tweenAlpha = nowFloor_UILabel.GetComponent<TweenAlpha>();
			_tweenAlpha.ResetToBeginning();
			_tweenAlpha.Play();//顯示文字
		}

		if (!dontShowCheckPointWindows)
		{
			// At a checkpoint, the callback goes to checkPointWindows instead of running here, and
			// the difficulty is raised. For example, floor 3 at level 1 becomes level 2, so the
			// tip shown next reads 7.
			if (nowFloor == PlayerInformation.GetNextCheckPointFloor())
			{
				checkPointWindows.OpenMenu(callBack);
				SetDiffectLevel(nowFloor);
			}
			else
			{
				callBack();
			}

			SetTips();
		}
		else
		{
			callBack();
		}
		nowFloor_UILabel.text= nowFloor.ToString();
	}

	/// <summary>
	/// Sets the diffect level.
	/// </summary>
	/// <param name="nowFloor">Now floor.</param>
	public void SetDiffectLevel(int nowFloor)
	{
		PlayerInformation.SetDifficultyLevel(GetDifficultyLevel(nowFloor));
	}

	/// <summary>
	/// Sets the diffect level.
	/// </summary>
	/// <param name="nowFloor">Now floor.</param>
	/// <param name="nowDifficultyLevel">Now difficulty level.</param>
	int GetDifficultyLevel(int nowFloor, int nowDifficultyLevel = 1)
	{
		// The threshold for level L is 3L + L(L-1)/2, giving 3, 7, 12 and 18. The recursion climbs
		// until the floor is below the threshold, so floor 5 yields 2 and floors 0 to 2 yield 1.
		int _addLevel = nowDifficultyLevel * 3 + (nowDifficultyLevel * nowDifficultyLevel - nowDifficultyLevel) / 2;
		if (nowFloor < _addLevel)
		{
			return nowDifficultyLevel;
		}
		else
		{
			nowDifficultyLevel++;
			return GetDifficultyLevel(nowFloor, nowDifficultyLevel);
		}
	}

	/// <summary>
	/// Sets the tips.
	/// </summary>
	public void SetTips()
	{
		tips_UILabel.text = Localization.Get("The next checkpoint at") + " " + PlayerInformation.GetNextCheckPointFloor()+" "+ Localization.Get("layer");
		tips_UILabel.gameObject.SetActive(true);
		TweenAlpha _tweenAlpha = tips_UILabel.GetComponent<TweenAlpha>();
		_tweenAlpha.ResetToBeginning();
		_tweenAlpha.PlayForward();//顯示文字
	}

	public void ShowTempSaveButton()
	{
		tempSaveButton.SetActive(true);
	}

	public void HideTempSaveButton()
	{
		tempSaveButton.SetActive(false);
	}
}

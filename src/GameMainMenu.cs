/*
 * Shows the main menu; FadeInMenu also replays its alpha tween from 0 to 1 after a 0.3 s delay.
 */
using UnityEngine;

public class GameMainMenu : MonoBehaviour
{
	[SerializeField]private TweenAlpha tweenAlpha;

	public void OpenMenu()
	{
		gameObject.SetActive(true);
	}

	public void FadeInMenu()
	{
		OpenMenu();
		tweenAlpha.from = 0;
		tweenAlpha.to = 1;
		tweenAlpha.delay = 0.3f;
		tweenAlpha.ResetToBeginning();
		tweenAlpha.PlayForward();
	}
}

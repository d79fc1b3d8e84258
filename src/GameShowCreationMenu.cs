using UnityEngine;

/// <summary>
/// Shows the name and height of the tower being built from the ranking.
/// </summary>
public class GameShowCreationMenu : MonoBehaviour
{
	[SerializeField]private TweenAlpha tweenAlpha;
	[SerializeField]private UILabel creationName_UILabel;
	[SerializeField]private UILabel height_UILabel;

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

	public void SetData(string creationName, string height)
	{
		creationName_UILabel.text = creationName;
		height_UILabel.text = height;
	}
}

using UnityEngine;

public class GameTutorial : MonoBehaviour
{
	[SerializeField]
	GameObject tutorial02;

	/// <summary>
	/// Shown the first time only.
	/// </summary>
	public void ShowTutorial02()
	{
		if (PlayerPrefs.GetInt("ShowTutorial02Once", 0) == 0)
		{
			PlayerPrefs.SetInt("ShowTutorial02Once", 1);
			tutorial02.SetActive(true);
		}
	}
}

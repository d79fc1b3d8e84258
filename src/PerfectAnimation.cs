using UnityEngine;

/// <summary>
/// The effect over a perfect floor: it grows in, then hides and calls back once.
/// </summary>
public class PerfectAnimation : MonoBehaviour
{
	[SerializeField]
	TweenScale tweenScale;

	public void PlayAnimation(EventDelegate.Callback callBack)
	{
		gameObject.SetActive(true);
		EventDelegate.Add(tweenScale.onFinished, Hide, true);
		EventDelegate.Add(tweenScale.onFinished, callBack, true);
		tweenScale.ResetToBeginning();
		tweenScale.PlayForward();
	}

	void Hide()
	{
		gameObject.SetActive(false);
	}
}

using UnityEngine;

/// <summary>
/// Stores the checkpoint when the player reaches it and shows the window until its button closes it.
/// </summary>
public class CheckPointWindows : MonoBehaviour
{
	[SerializeField]
	SquareRecorder squareRecorder;
	[SerializeField]
	GridsManager gridsManager;

	System.Action callBack;

	/// <summary>
	/// The checkpoint is the tower code and the grid code joined by '+', the two parts
	/// GameAnimationController.BuildSquareAndSetGrids reads back.
	/// </summary>
	public void OpenMenu(System.Action callBack)
	{
		this.callBack = callBack;
		PlayerInformation.SetSquareStackCheckPoint(squareRecorder.DataConversionToString(false) + "+" + gridsManager.NowGridsDataConversionToString(false));
		gameObject.SetActive(true);
	}

	public void CloseMenu()
	{
		gameObject.SetActive(false);
		if (callBack != null)
		{
			System.Action _callBack = callBack;
			callBack = null;
			_callBack();
		}
	}
}

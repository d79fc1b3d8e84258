using UnityEngine;

/// <summary>
/// The player's control of the pieces; on while enabled.
/// </summary>
public class PlayerControl : MonoBehaviour
{
	public void OpenPlayerController()
	{
		enabled = true;
	}
}

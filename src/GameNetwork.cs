using UnityEngine;
using System.Collections;

/// <summary>
/// Client of the game's server at serverUrl: the ranking of players' towers and one tower's code.
/// </summary>
public class GameNetwork : MonoBehaviour
{
	[SerializeField]
	string serverUrl;

	/// <summary>
	/// Posts the player's best tower and hands the ranking to the menu; the player gets an ID the
	/// first time.
	/// </summary>
	public IEnumerator UpdateAndGetAllRank(GameRankingMenu menu)
	{
		if (PlayerInformation.GetPlayerNetworkID() == string.Empty)
		{
			PlayerInformation.SetPlayerNetworkID(System.Guid.NewGuid().ToString("N"));
		}

		WWWForm form = new WWWForm();
		form.AddField("id", PlayerInformation.GetPlayerNetworkID());
		form.AddField("name", PlayerInformation.GetPlayerName());
		form.AddField("floor", PlayerInformation.GetBestFloor());
		form.AddField("creation", PlayerInformation.GetMyBestSquareStack());
		WWW www = new WWW(serverUrl + "rank", form);
		yield return www;

		if (www.error == null)
		{
			menu.GetDataSuccess(www.text);
		}
		else
		{
			menu.GetDataFail();
		}
	}

	public IEnumerator GetOneCreation(GameRankingMenu menu, string id)
	{
		WWW www = new WWW(serverUrl + "creation?id=" + id);
		yield return www;

		if (www.error == null)
		{
			menu.GetOneCreationDataSuccess(www.text);
		}
		else
		{
			menu.GetOneCreationDataFail();
		}
	}
}

/*
 * Shows a ranking list menu. It fades the panel in and out and asks a GameNetwork coroutine for
 * the ranking. The reply is split into rows and placed under a culled container. Network callbacks
 * act only while the menu is flagged open, so replies that arrive after it closes are dropped.
 * Choosing a row fetches that creation by its first field, then rebuilds the tower, shows its name
 * and owner, and applies its theme.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameRankingMenu : MonoBehaviour
{
	[SerializeField]private GameObject uiCullContentGO;
	[SerializeField]private TweenAlpha tweenAlpha;
	[SerializeField]private GameObject creationInfoPrefab;
	[SerializeField]private GameObject waittingForData;
	[SerializeField]private GameObject getDataFail;
	[SerializeField]private GameObject finished;
	[SerializeField]private SquareRecorder squareRecorder;
	[SerializeField]private GameShowCreationMenu gameShowCreationMenu;
	[SerializeField]private CreationInfo myCreationInfo;
	[SerializeField]private UICullContent uiCullContent;

	private bool isMenuOpening;
	private string[] creationData;
	private List<GameObject> creationInfos = new List<GameObject>();
	
	public void OpenMenu()
	{
		isMenuOpening = true;
		gameObject.SetActive(true);
	}

	public void CloseMenu()
	{
		isMenuOpening = false;
		gameObject.SetActive(false);
	}

	public void FadeOutMenu()
	{
		// CloseMenu is added as a one-shot onFinished handler, so the panel deactivates only after
		// the fade-out ends.
		EventDelegate.Add(tweenAlpha.onFinished, CloseMenu, true);
		tweenAlpha.from = 1;
		tweenAlpha.to = 0;
		tweenAlpha.delay = 0;
		tweenAlpha.ResetToBeginning();
		tweenAlpha.PlayForward();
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

	public void ShowMenu()
	{
		GetComponent<UIPanel>().alpha = 1;
	}

	public void GetDataFromNetwork()
	{
		waittingForData.SetActive(true);
		getDataFail.SetActive(false);
		finished.SetActive(false);

		GameNetwork gameNetwork = GameObject.FindWithTag("GameNetwork").GetComponent<GameNetwork>();
		StartCoroutine(gameNetwork.UpdateAndGetAllRank(this));
	}
		
	public void GetDataSuccess(string _creationDataString)
	{
		// A reply can arrive after CloseMenu; the flag stops it from touching hidden UI or
		// building rows.
		if(isMenuOpening)
		{
			waittingForData.SetActive(false);
			finished.SetActive(true);
			InstantiateCreationInfos(_creationDataString);
		}
	}

	public void GetDataFail()
	{
		if(isMenuOpening)
		{
			waittingForData.SetActive(false);
			getDataFail.SetActive(true);
		}
	}

	// Get all information about the other people
	private void InstantiateCreationInfos(string _creationDataString)
	{
		CleanCreationInfos();

		int indexInArray = 0;
		bool isOwner = false;

		// An empty reply builds no rows, but the cull content and the player's own row are still
		// initialized below.
		if(_creationDataString.Length > 0)
		{
			creationData = _creationDataString.Split('+');

			// The last split element is never turned into a row: "A|x|1|2+B|y|3|4+" splits into
			// three elements and builds two rows.
			for(int i=0; i<creationData.Length-1; i++)
			{
				// Field 0 is matched against the player's network ID, field 1 is the name, and
				// fields 2 and 3 go to the row as they are.
				string[] singleData = creationData[i].Split('|');

				GameObject creationInfoGO = Instantiate(creationInfoPrefab) as GameObject;

				/// refresh data and check whether it is the owner
				string name = singleData[1];
				if(name == string.Empty)
				{
					if(Localization.language == "English")
						name = "untitiled";
					else
						name = "未命名";
				}
				creationInfoGO.transform.parent = uiCullContentGO.transform;
				creationInfoGO.transform.localScale = Vector3.one;
				// Rows stack downward 79 units apart, so the row at i = 2 sits at y = -158.
				creationInfoGO.transform.localPosition = new Vector3(0, i * -79, 0);

				if(singleData[0] == PlayerInformation.GetPlayerNetworkID())
				{
					creationInfoGO.GetComponent<CreationInfo>().Initialize(i, name, singleData[2], singleData[3], true);
					// If no row matches the player, indexInArray stays 0 and isOwner stays false
					// for the own-row summary.
					indexInArray = i;
					isOwner = true;
				}
				else
				{
					creationInfoGO.GetComponent<CreationInfo>().Initialize(i, name, singleData[2], singleData[3], false);
				}

				creationInfos.Add(creationInfoGO);
			}

		}
		// update myCreationInfo and renew uiCullContent
		uiCullContent.Initialize();

		/// Get own information
		myCreationInfo.Initialize_You(indexInArray, PlayerInformation.GetBestFloor().ToString(), "0", isOwner);
	}

	private void Create(string nowCreationData)
	{
		// Create a tower and close down the menu
		squareRecorder.newFloorInfos = squareRecorder.StringConversionToData(nowCreationData, false);
		squareRecorder.Build(squareRecorder.newFloorInfos, true, false);
		CloseMenu();

		// Get tower info display at the name and ower
		string[] creationFields = nowCreationData.Split('|');
		gameShowCreationMenu.SetData(creationFields[1], creationFields[2]);
		gameShowCreationMenu.FadeInMenu();
		// Set theme
		GameManager.tempThemeIndex = int.Parse(creationFields[4]);
		GameObject.FindWithTag("GameThemeController").GetComponent<GameThemeController>().SetTheme(int.Parse(creationFields[4]));
	}

	public void GetOneCreationData(int index)
	{
		// The index is the row's loop position, so it points into creationData from the most
		// recent list.
		string[] singleData = creationData[index].Split('|');
		GameNetwork gameNetwork = GameObject.FindWithTag("GameNetwork").GetComponent<GameNetwork>();
		StartCoroutine(gameNetwork.GetOneCreation(this, singleData[0]));
	}

	public void GetOneCreationDataFail()
	{
		if(isMenuOpening)
		{
		}
	}

	public void GetOneCreationDataSuccess(string nowCreationData)
	{
		if(isMenuOpening)
		{
			Create(nowCreationData);
		}
	}

	public void CleanCreationInfos()
	{
		// Walking backward keeps RemoveAt from shifting items that have not been visited yet.
		for(int i = creationInfos.Count - 1; i >= 0; i--)
		{
			Destroy(creationInfos[i]);
			creationInfos.RemoveAt(i);
		}

		uiCullContent.Reset();
	}
}

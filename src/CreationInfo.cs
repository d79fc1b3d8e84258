using UnityEngine;

public class CreationInfo : MonoBehaviour {

	[SerializeField]
	UILabel rank_UILabel;
	[SerializeField]
	UILabel creationName_UILabel;
	[SerializeField]
	UILabel height_UILabel;
	[SerializeField]
	UILabel nice_UILabel;

	[SerializeField]
	UISprite bg_UISprite;

	public int index;

	/// <summary>
	/// My Creation 初始化
	/// </summary>
	/// <param name="index">Index.</param>
	/// <param name="creationName">Creation name.</param>
	/// <param name="height">Height.</param>
	/// <param name="nice">Nice.</param>
	/// <param name="isMine">If set to <c>true</c> is mine.</param>
	public void Initialize(int index, string creationName, string height, string nice, bool isMine)
	{
		this.index = index;
		// Ranks on screen start at 1, while index is 0-based.
		rank_UILabel.text = (index + 1).ToString();
		creationName_UILabel.text = creationName;
		height_UILabel.text = height;
		if (isMine)
		{
			// Highlights the player's own entry with a semi-transparent blue background; other
			// entries keep the prefab's colour.
			Color _mineBgColor = new Color(0.3764f, 0.7098f, 0.9725f, 0.6117f);
			bg_UISprite.color = _mineBgColor;
		}
	}

	public void Create()
	{
		// Finds the ranking menu by tag, so an object tagged GameRankingMenu with that component
		// has to exist in the scene.
		GameObject.FindWithTag ("GameRankingMenu").GetComponent<GameRankingMenu> ().GetOneCreationData (index);
	}

	public void ChangeName()
	{

	}

	/// <summary>
	/// Initializes the you.
	/// </summary>
	/// <param name="rank">Rank.</param>
	/// <param name="height">Height.</param>
	/// <param name="nice">Nice.</param>
	public void Initialize_You(int rank, string height, string nice, bool inRankingList)
	{
		if (inRankingList)
		{
			// Only a rank that is on the list is stored in index; otherwise index keeps its
			// earlier value.
			index = rank;
			rank_UILabel.text = (index + 1).ToString();
		}
		else
		{
			rank_UILabel.text = "未上榜";
		}
		height_UILabel.text = height;
	}
}

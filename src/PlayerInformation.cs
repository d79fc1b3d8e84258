/*
 * Static PlayerPrefs wrappers for the best floor, the checkpoint and temporary saves, the player
 * name and ID, money, owned themes, the theme in use and the difficulty level. Each setter calls
 * PlayerPrefs.Save right away. Money, auto-checkpoint and theme values pass through
 * DataEncryption, with their key name as the second argument.
 */
using UnityEngine;

public class PlayerInformation : MonoBehaviour
{
	public static void LoadData()
	{

	}

	/////////////////////////////////////////////////////
	/// API
	/////////////////////////////////////////////////////
	public static void SetBestFloor(int floor)
	{
		// Only a strictly higher floor is written, so the stored best never decreases.
		if (floor > GetBestFloor())
		{
			PlayerPrefs.SetInt("BestFloor",floor);
			PlayerPrefs.Save();
		}
	}

	public static int GetBestFloor()
	{
		return PlayerPrefs.GetInt("BestFloor", 0);
	}

	public static void SetSquareStackCheckPoint(string str)
	{
		PlayerPrefs.SetString("MySquareStackCheckPoint", str);
		PlayerPrefs.Save();
	}

	public static string GetSquareStackCheckPoint()
	{
		return PlayerPrefs.GetString("MySquareStackCheckPoint", string.Empty);
	}

	public static void SetPlayerNetworkID(string str)
	{
		PlayerPrefs.SetString("ID", str);
		PlayerPrefs.Save();
	}

	public static string GetPlayerNetworkID()
	{
		return PlayerPrefs.GetString("ID", string.Empty);
	}

	public static void SetMyBestSquareStack(string str)
	{
		PlayerPrefs.SetString("MyBestSquareStack", str);
		PlayerPrefs.Save();
	}

	public static string GetMyBestSquareStack()
	{
		return PlayerPrefs.GetString("MyBestSquareStack", string.Empty);
	}

	public static void SetPlayerName(string playerName)
	{
		PlayerPrefs.SetString("Name", playerName);
		PlayerPrefs.Save();
	}

	public static string GetPlayerName()
	{
		return PlayerPrefs.GetString("Name", string.Empty);
	}

	public static void SetMoney(int newMoney)
	{
		PlayerPrefs.SetString("Money", DataEncryption.Encryption(newMoney, "Money"));
		PlayerPrefs.Save();
	}

	public static int GetMoney()
	{
		return DataEncryption.Decode(PlayerPrefs.GetString("Money", "0"), "Money");
	}

	//是否拥有自动存档功能
	public static int IsOwnAutoCheckPoint()
	{
		return DataEncryption.Decode(PlayerPrefs.GetString("AutoCheckPoint", "0"), "AutoCheckPoint");
	}

	//设置是否拥有自动存档功能
	public static void SetAutoCheckPoint(int isOwn)
	{
		PlayerPrefs.SetString("AutoCheckPoint", DataEncryption.Encryption(isOwn, "AutoCheckPoint"));
		PlayerPrefs.Save();
	}

	//查看主题状态
	public static int IsOwnThisTheme(int themeIndex)
	{
		string str = themeIndex.ToString();
		// Single-digit indices are zero-padded, so theme 3 uses key Theme03 and theme 12 uses
		// Theme12.
		if (str.Length == 1)
		{
			str = "0" + str;
		}
		str = "Theme" + str;
		// Theme 1 counts as owned without any stored key, and SetTheme never writes that key.
		if (themeIndex == 1)
		{
			//如果是原版主题则数值为1
			return 1;
		}
		else
		{
			return DataEncryption.Decode(PlayerPrefs.GetString(str, "0"), str);
		}
	}

	//设置主题状态
	public static void SetTheme(int themeIndex, int isOwn)
	{
		string str = themeIndex.ToString();
		if (str.Length == 1)
		{
			str = "0" + str;
		}
		str = "Theme" + str;
		if (themeIndex != 1)
		{
			PlayerPrefs.SetString(str, DataEncryption.Encryption(isOwn, str));
		}
		PlayerPrefs.Save();
	}

	public static int GetUsingTheme()
	{
		// The first read stores theme 1 as the theme in use, so a fresh install starts on it.
		if (!PlayerPrefs.HasKey("UsingTheme"))
		{
			SetUsingTheme(1);
		}

		return DataEncryption.Decode(PlayerPrefs.GetString("UsingTheme", "0"), "UsingTheme");
	}

	public static void SetUsingTheme(int themeIndex)
	{					
		PlayerPrefs.SetString("UsingTheme", DataEncryption.Encryption(themeIndex, "UsingTheme"));
		PlayerPrefs.Save();
	}

	static int GetDifficultyLevel()
	{
		// Defaults to level 1 when nothing has been stored.
		return PlayerPrefs.GetInt("DifficultyLevel", 1);
	}

	public static void SetDifficultyLevel(int difficultyLevel)
	{
		PlayerPrefs.SetInt("DifficultyLevel", difficultyLevel);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// 得到到下个检查点所处的层数
	/// </summary>
	/// <returns>The next check point floor.</returns>
	public static int GetNextCheckPointFloor()
	{
		int _nowLevel = GetDifficultyLevel();
		// Level L gives 3L + L(L-1)/2, so levels 1, 2, 3 and 4 give floors 3, 7, 12 and 18, the
		// same thresholds GamePlayingMenu uses.
		return _nowLevel * 3 + (_nowLevel * _nowLevel - _nowLevel) / 2;
	}

	public static void SetTempSquareStack(string str)
	{
		// Stored under its own key, so a temporary save does not overwrite the checkpoint save.
		PlayerPrefs.SetString("TempSquareStack", str);
		PlayerPrefs.Save();
	}

	public static string GetTempSquareStack()
	{
		return PlayerPrefs.GetString("TempSquareStack", string.Empty);
	}
}

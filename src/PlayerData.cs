/*
 * Persists player progress through EncryptedPlayerPrefs: scores, token, unlock flags, unrefined
 * loot counts and boost chips. Chip lists are stored as text, one list per key, written by
 * FromBoostPackToString and read back by FromStringToBoostPack. Each board list that is saved or
 * loaded with chips is also merged by uniqueID into GameManager.AllChipsInfoList through
 * UpdateOwnedChipsList, and saving the boards ends by storing that owned list too.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerData  {
	/// <summary>
	/// List number written at the head of the owned-chip string; board lists use their index
	/// instead.
	/// </summary>
	const int REFINED_ALL_CHIP_LIST = -1;
	const string PRF_UNLOCK_WEAPON_SWITCH = "weapon_switch";
	const string PRF_UNLOCK_DIFFICULT = "unlocked_difficult";
	
	public static void SetLatestChip(int uniqueID)
	{
		EncryptedPlayerPrefs.SetInt("LatestChipID", uniqueID);
	}
	
	public static int LatestChipID()
	{
		return EncryptedPlayerPrefs.GetInt("LatestChipID");
	}
    
	public static void SaveHighScore(int highScore)
    {
        EncryptedPlayerPrefs.SetInt("highscore", highScore);
    }

    public static int LoadHighScore()
    {
        return EncryptedPlayerPrefs.GetInt("highscore");
    }

	public static void SaveToken(string token)
    {
        EncryptedPlayerPrefs.SetString("token", token);
    }
	
	public static string LoadToken()
	{
		return EncryptedPlayerPrefs.GetString("token");
	}
	
	public static void SaveOwnedChipList(List<BoostChipInfo> boostChipList)
	{
		string chipListString = FromBoostPackToString(boostChipList, REFINED_ALL_CHIP_LIST);
		EncryptedPlayerPrefs.SetString("ownedchiplist", chipListString);
	}
	
	public static List<BoostChipInfo> LoadOwnedChipList()
	{
		string chipListString = EncryptedPlayerPrefs.GetString("ownedchiplist");
		// With no stored string an empty list is returned; the list number that is read back is
		// ignored.
		if (!string.IsNullOrEmpty(chipListString))
		{
			return FromStringToBoostPack(chipListString).Value;
		}
		return new List<BoostChipInfo>();
	}
	
	/// <summary>
	/// Copies each chip of a board into the entry of GameManager.AllChipsInfoList that has the same
	/// uniqueID. The pack is sorted, then IDs are walked from the first to the last owned entry,
	/// which the walk expects in ascending order; packIndex and gameIndex only move forward, and
	/// the pack must hold at least one chip. Example: pack IDs 5,2 and owned IDs 1,2,3,5 give 2
	/// replacing owned index 1 and 5 replacing index 3, after which the loop stops at the last pack
	/// entry.
	/// </summary>
	static void UpdateOwnedChipsList(List<BoostChipInfo> boostPack)
	{
		boostPack.Sort(SortByUniqueIDAscending);
		int packIndex = 0, gameIndex = 0;
		int ownedChipCount = GameManager.AllChipsInfoList.Count;
		int minUniqueID = GameManager.AllChipsInfoList[0].uniqueID;
		for (int i=minUniqueID; i<=GameManager.AllChipsInfoList[ownedChipCount-1].uniqueID; ++i)
		{
			if (boostPack[packIndex].uniqueID > i)
				continue;
			// Caps each forward walk at the size of the owned list.
			int ownedChipIndex = ownedChipCount;
			while (boostPack[packIndex].uniqueID < i && packIndex < boostPack.Count - 1 && ownedChipIndex >= 0)
			{
				packIndex++;
				ownedChipIndex--;
			}
			// boostPack[packIndex].uniqueID > i , may too greater
			// boostPack[packIndex].uniqueID = i , found
			// boostPack[packIndex].uniqueID < i , not exist
			if (boostPack[packIndex].uniqueID != i)
				continue;
			
			ownedChipIndex = ownedChipCount;
			while (GameManager.AllChipsInfoList[gameIndex].uniqueID < i && ownedChipIndex >= 0)
			{
				gameIndex++;
				ownedChipIndex--;
			}
			
			GameManager.AllChipsInfoList[gameIndex] = boostPack[packIndex];
			
			if (packIndex >= (boostPack.Count - 1))
				break;
		}
	
	}
	
	static int SortByUniqueIDAscending(BoostChipInfo chip1, BoostChipInfo chip2)
	{
		return chip1.uniqueID.CompareTo(chip2.uniqueID);
	}
	
		
	/// <summary>
	/// Each board is stored under "chiplist" plus its index and merged into the owned list; the
	/// board count and the merged owned list are written after the loop.
	/// </summary>
	public static void SaveBoostPacks(List<BoostChipInfo>[] boostPackList)
	{
		for (int i=0; i<boostPackList.Length; ++i)
		{
			string chipListString = FromBoostPackToString(boostPackList[i], i);
			EncryptedPlayerPrefs.SetString("chiplist" + i, chipListString); 
			
			if (boostPackList[i].Count > 0)
			{
				UpdateOwnedChipsList(boostPackList[i]);
			}
		}
		EncryptedPlayerPrefs.SetInt("boostChipBoardCount", boostPackList.Length);
		SaveOwnedChipList(GameManager.AllChipsInfoList);
	}
	
	public static List<BoostChipInfo>[] LoadBoostPack()
	{
		// At least one board is returned, so with nothing stored the result is a single empty
		// list.
		int boardCount = Mathf.Max(1, EncryptedPlayerPrefs.GetInt("boostChipBoardCount"));
		List<BoostChipInfo>[] boostChipsList = new List<BoostChipInfo>[boardCount];
		
		for (int i=0; i<boardCount; ++i)
		{
			string chipListString = EncryptedPlayerPrefs.GetString("chiplist" + i);
			if (!string.IsNullOrEmpty(chipListString))
			{
				boostChipsList[i] = FromStringToBoostPack(chipListString).Value;
				if (boostChipsList[i].Count > 0)
				{
					UpdateOwnedChipsList(boostChipsList[i]);
				}
			}else{
				boostChipsList[i] = new List<BoostChipInfo>();
			}
		}
		return boostChipsList;
	}

	// Chip list put in a line
	// Pack: #listno#,#boostchip_string1#,#boostchip_string2#
	static string FromBoostPackToString(List<BoostChipInfo> boostPack, int listNo)
	{
		// Example: list 0 with two chips gives "0,chipA,chipB,"; on read, RemoveEmptyEntries drops
		// the empty piece after the trailing comma.
		string result = listNo + ",";
		for (int j = 0; j < boostPack.Count; j++)
		{
			result += FromBoostChipToString(boostPack[j]) + ",";
		}
	
		return result;
	}
	
	static KeyValuePair<int, List<BoostChipInfo>> FromStringToBoostPack(string boostPackString)
	{
		// Element 0 is the list number; every later element is one chip string.
		string[] chipListString = boostPackString.Split(new char[]{','}, System.StringSplitOptions.RemoveEmptyEntries);
		int boardIndex = int.Parse(chipListString[0]);
		List<BoostChipInfo> boostPack = new List<BoostChipInfo>();
		for (int ii=1; ii<chipListString.Length; ii++)
		{
			boostPack.Add(FromStringToBoostChip(chipListString[ii]));
		}
		
		return new KeyValuePair<int, List<BoostChipInfo>>(boardIndex, boostPack); 
	}
	
	/// <summary>
	/// Writes nine colon-terminated fields: number, name, board index, type, shape, level,
	/// positions, rotation and uniqueID. Each position is x and y joined by 'x' and ended by '|',
	/// so (1,2),(3,4) gives "1x2|3x4|"; a chip with no positions gives "EMPTY".
	/// </summary>
	static string FromBoostChipToString(BoostChipInfo boostChip)
	{
		string result = string.Empty;
		result += boostChip.chipNumber.ToString() + ":";
		result += boostChip.chipName + ":";
		
		result += boostChip.boardIndex.ToString() + ":";
		
		result += boostChip.type.ToString() + ":";
		result += boostChip.shapeType.ToString() + ":";
		result += boostChip.level + ":";
		// Convert Vector2[] to String
		string posString = string.Empty;
		for (int i=0; i<boostChip.positions.Length; i++)
		{
			posString += boostChip.positions[i].x + "x" + boostChip.positions[i].y + "|";
		}
		if (boostChip.positions.Length == 0)
		{
			posString = "EMPTY";
		}
		result += (posString + ":");
		result += boostChip.rotation + ":";
		result += boostChip.uniqueID + ":";
		
		return result;
	}
	
	static BoostChipInfo FromStringToBoostChip(string boostChipString)
	{
		// Reads the fields in the order FromBoostChipToString writes them; RemoveEmptyEntries
		// drops the empty piece after the last colon.
		string[] boostChipData = boostChipString.Split(new char[]{':'}, System.StringSplitOptions.RemoveEmptyEntries);
		BoostChipInfo boostChip = new BoostChipInfo();
		boostChip.chipNumber = int.Parse(boostChipData[0]);
		boostChip.chipName = boostChipData[1];
		boostChip.boardIndex = int.Parse(boostChipData[2]);
		boostChip.type = int.Parse(boostChipData[3]);
		boostChip.shapeType = int.Parse(boostChipData[4]);
		boostChip.level = int.Parse(boostChipData[5]);
		string posString = boostChipData[6];
		if (posString != "EMPTY")
		{
			string[] pos = posString.Split(new char[]{'|'}, System.StringSplitOptions.RemoveEmptyEntries);
			boostChip.positions = new Vector2[pos.Length];	
			for (int i=0; i<pos.Length; i++)
			{
				string[] coordinates = pos[i].Split(new char[]{'x'}, System.StringSplitOptions.RemoveEmptyEntries);
				boostChip.positions[i] = new Vector2(float.Parse(coordinates[0]), float.Parse(coordinates[1]));
			}
		}else{
			boostChip.positions = new Vector2[0];
		}
		boostChip.rotation = int.Parse(boostChipData[7]);
		// A string with only eight fields leaves uniqueID at its default.
		if (boostChipData.Length > 8)
			boostChip.uniqueID = int.Parse(boostChipData[8]);
		
		return boostChip;
	}
	
	public static EndGameLoot LoadUnrefinedLoot()
	{
		EndGameLoot loot = new EndGameLoot();
		loot.normalChipCount = EncryptedPlayerPrefs.GetInt("normalChipCount");
        loot.rareChipCount = EncryptedPlayerPrefs.GetInt("rareChipCount");
        loot.legendChipCount = EncryptedPlayerPrefs.GetInt("legendChipCount");
        return loot; 
	}
	
	public static void SaveUnrefinedLoot(EndGameLoot loot)
	{
		EncryptedPlayerPrefs.SetInt("normalChipCount", loot.normalChipCount);
        EncryptedPlayerPrefs.SetInt("rareChipCount", loot.rareChipCount);
        EncryptedPlayerPrefs.SetInt("legendChipCount", loot.legendChipCount);
	}
	
	public static bool IsWeaponSwitchUnlocked()
	{	
		// Any stored nonzero value counts as unlocked.
		return EncryptedPlayerPrefs.GetInt(PRF_UNLOCK_WEAPON_SWITCH) != 0;
	}
	
	public static void SetUnlockWeaponSwitch()
	{
		EncryptedPlayerPrefs.SetInt(PRF_UNLOCK_WEAPON_SWITCH, 1);
	}
	
	public static int GetUnlockedDifficultLevel()
	{
		// 1 is passed as the default level.
		return EncryptedPlayerPrefs.GetInt(PRF_UNLOCK_DIFFICULT, 1);
	}
	
	public static void SetUnlockedDifficultLevel(int unlockedLevel)
	{
		EncryptedPlayerPrefs.SetInt(PRF_UNLOCK_DIFFICULT, unlockedLevel);
	}
}

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Written with BinaryFormatter, which stores private fields too. Renaming or retyping a field
/// stops older save files from reading.
/// </summary>
[Serializable]
public class SaveGame
{
	/// <summary>
	/// Stored in the save as a plain int. Count marks the end of the list and is not a playable
	/// difficulty.
	/// </summary>
	public enum Difficulty : int
	{
		Easy=0,
		Normal=1,
		Hard=2,//default
		Count=3
	}

	[NonSerialized]
	public int slot;            // not written to file, set when the file is read
	public string sceneName;    // current scene
	public int foundSecrets;
	public int totalSecrets;
	public int foundItems;
	public int totalItems;
	public int experiencePoints;
	public int equipSet;        // used to decide which set is active set1 == 1 etc.
	public int itemId;
	public float playerPosX;    // player last position
	public float playerPosY;    // player last position


	[NonSerialized]
	public string filePath = string.Empty;
	public string characterName = "debuggerHero";
	public string levelName = "Unknown";//the level name the player is currently in
	public string timeStamp = string.Empty;//the string to form save time DD.MM.YYYY - hh:mm
	private int difficulty = (int)Difficulty.Hard;//2 = hard; 1 = normal; 0 = easy
	public int checkpointId = -1;
	public int playerUnspendAtrributePoints = 5;//init points for first level
	public string set1Weapon = string.Empty;
	public string set1Magic = string.Empty;
	public string set2Weapon = string.Empty;
	public string set2Magic = string.Empty;
	public string set3Weapon = string.Empty;
	public string set3Magic = string.Empty;

	//represent player stats in the menu
	private ActorAttributes playerAttributes = new ActorAttributes(0, 0, 0, 0);

	/// <summary>
	/// Only the keys matter. The value is always the flag name itself.
	/// </summary>
	private Dictionary<string, string> flags = new Dictionary<string, string>();
	/// <summary>
	/// Items are stored by name, not by asset reference, so they can be found again through
	/// ItemDatabase after loading.
	/// </summary>
	private List<ItemStackSerializer> inventoryItems = new List<ItemStackSerializer>();
	private List<string> quickSlotItemsNames = new List<string>();//for asset assignment back from string

	[Serializable]
	private class ItemStackSerializer
	{
		public string name;
		public int num;

		public ItemStackSerializer()
		{
		}

		public ItemStackSerializer(Item.Stack stack)
		{
			name = stack.item.GetItemName();
			num = stack.Num;
		}
	}

	/// <summary>
	/// Uses float division. With totalSecrets at 0 this returns NaN or Infinity instead of
	/// throwing.
	/// </summary>
	public float GetSecretPercent()
	{
		return (float)foundSecrets / (float)totalSecrets;
	}

	public float GetItemPercent()
	{
		return (float)foundItems / (float)totalItems;
	}

	public SaveGame.Difficulty GetDifficulty()
	{
		return (SaveGame.Difficulty)difficulty;
	}

	public void SetDifficulty(SaveGame.Difficulty difficulty)
	{
		this.difficulty = (int)difficulty;
	}

	/// <summary>
	/// Returns a new ActorAttributes built from the stored one, not the stored instance.
	/// </summary>
	public ActorAttributes GetPlayerAttributes()
	{
		return new ActorAttributes(playerAttributes);
	}

	public void SetPlayerAttributes(ActorAttributes copy)
	{
		playerAttributes = new ActorAttributes(copy);
	}

	public bool HasFlag(EProgressionFlags flag)
	{
		return HasFlag(flag.ToString());
	}

	public void SetFlag(EProgressionFlags flag)
	{
		SetFlag(flag.ToString());
	}

	public bool HasFlag(string flag)
	{
		return flags.ContainsKey(flag);
	}

	/// <summary>
	/// Setting a flag that already exists logs a warning and changes nothing.
	/// </summary>
	public void SetFlag(string flag)
	{
		if (flags.ContainsKey(flag))
		{
			Debug.LogWarning("Flag " + flag + " already set! Was setting intended?");
			return;
		}
		flags.Add(flag, flag);
	}

	public void ResetFlags()
	{
		flags.Clear();
	}

	public void SetInventory(List<Item.Stack> items)
	{
		inventoryItems.Clear();
		for (int i = 0; i < items.Count; i++)//every item of list passed
		{
			ItemStackSerializer itemStackSerializer = new ItemStackSerializer(items[i]);

			inventoryItems.Add(itemStackSerializer);
		}
	}

	private void SetItemsFromName(List<Item> list, List<string> strings)
	{
		strings.Clear();
		for (int i = 0; i < list.Count; i++)//for all items in list
		{
			strings.Add(list[i].GetItemName());//write to strings
		}
	}

	/// <summary>
	/// Names not found in ItemDatabase are skipped, so the result can be shorter than source and
	/// later positions shift.
	/// </summary>
	private List<Item> GetItemsFromNames(List<string> source)
	{
		List<Item> result = new List<Item>();
		for (int i = 0; i < source.Count; i++)//for every item in the src
		{
			Item i2 = null;
			i2 = ItemDatabase.Instance.GetItem(source[i]);  //look up the item by name in the db
			if (i2 != null)                                 //if i2 is not empty
			{
				result.Add(i2);                             //add it to the result
			}
		}
		return result;
	}

	/// <summary>
	/// Stacks whose item name no longer resolves are dropped without a warning.
	/// </summary>
	public List<Item.Stack> GetInventory()
	{
		List<Item.Stack> list = new List<Item.Stack>();
		for (int i = 0; i < this.inventoryItems.Count; i++)
		{
			Item item = ItemDatabase.Instance.GetItem(this.inventoryItems[i].name);
			if (item)
			{
				Item.Stack stack = new Item.Stack(item, this.inventoryItems[i].num);
				list.Add(stack);
			}
		}
		return list;
	}

	public void SetQuickSlotItems(List<Item> items)
	{
		SetItemsFromName(items, quickSlotItemsNames);//prep for serialisation
	}

	public List<Item> GetQuickSlotItems()
	{
		return GetItemsFromNames(quickSlotItemsNames);
	}
}

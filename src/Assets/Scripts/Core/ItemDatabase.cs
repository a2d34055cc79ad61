/*
 * Builds a name-keyed lookup of the inspector-assigned items in Awake, so other code can fetch an
 * Item by name through the static Instance. Lookups that miss log a message and return null.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemDatabase : MonoBehaviour
{
    [SerializeField]
    private Item[] items = null;

    private Dictionary<string, Item> itemDatabase;
    public static ItemDatabase Instance { get; private set; }

    void Awake()
    {
        // A later instance returns here without building its own dictionary, so only the first
        // instance ever holds the lookup.
        if (Instance)
        {
            return;
        }

        Instance = this;
        
        itemDatabase = new Dictionary<string, Item>();
        for (int i = 0; i < items.Length; ++i)
        {
            // Dictionary.Add throws on a duplicate key, so every item name in the array must be
            // unique.
            itemDatabase.Add(items[i].GetItemName(), items[i]);
        }
    }

    public Item[] GetAllItems()
    {
        return items;
    }

    public Item GetItem(string itemName)
    {
        if (itemName == null || itemName.Length == 0)
        {
            return null;
        }

        Item itemOut = null;
        if (!itemDatabase.TryGetValue(itemName, out itemOut))
        {
            Debug.Log("Item with name " + itemName + " not found in ItemDatabase!");
        }

        return itemOut;
    }
}

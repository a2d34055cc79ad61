using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds at most one stack per item. ChangeItemStack only creates a stack when GetItemStack finds
/// none.
/// </summary>
[System.Serializable]
public class PlayerInventory
{
    // List containing all item stacks of the inventory
    List<Item.Stack> itemStacks = new List<Item.Stack>();

    // Reference to the UI
    UIInventory uiInventory;

    /// <summary>
    /// Loads a progression
    /// </summary>
    /// <param name="saveGame"></param>
    public void LoadInventory(SaveGame saveGame, bool empty)
    {
        // When empty is true the saved inventory is ignored and a fresh list is used.
        if (!empty)
        {
            itemStacks = saveGame.GetInventory();
        }
        else
        {
            itemStacks = new List<Item.Stack>();
        }
        // Without a UIManager the previously stored uiInventory is kept and refreshed.
        if (UIManager.Instance)
        {
            uiInventory = UIManager.Instance.GetUIInventory();
        }

        if (uiInventory)
        {
            uiInventory.CreateNew(itemStacks);
        }
    }

    public void SaveInventory(SaveGame saveGame)
    {
        saveGame.SetInventory(itemStacks);
    }

    /// <summary>
    /// Check if player has a specific item in his inventory
    /// </summary>
    /// <param name="item">Item to check</param>
    /// <returns>True if item is in inventory, otherwise false</returns>
    public bool HasItem(Item item)
    {
        return (GetItemStack(item) != null);
    }

    public bool HasItem(Item.Stack stack)
    {
        return HasItem(stack.item);
    }

    /// <summary>
    /// Get an item stack from the player inventory
    /// </summary>
    /// <param name="item">Item to search the stack for</param>
    /// <returns>The item stack containing the item, or null</returns>
    public Item.Stack GetItemStack(Item item)
    {
        // Return the first item stack which contains item
        for (int i = 0; i < itemStacks.Count; i++)
        {
            if (itemStacks[i].item == item)
            {
                return itemStacks[i];
            }
        }
        return null;

    }

    /// <summary>
    /// Changes the number of items of an item stack in the inventory
    /// </summary>
    /// <param name="item">The item to change the number of</param>
    /// <param name="num">The number to change about</param>
    /// <param name="triggerUiPopup">Trigger the pickup-ui if it is a pickup and not a equip/unequip</param>
    private void ChangeItemStack(Item item, int num, bool triggerUiPopup)
    {
        Item.Stack stackWithItem = GetItemStack(item);

        // If there is no item stack of the item in the inventory 
        // we have to create a new one
        if (stackWithItem == null)
        {
            // Removing an item the player does not hold does nothing.
            if (num > 0)
            {
                // Create new stack with correct amount of items
                Item.Stack newStack = new Item.Stack(item, num);
                itemStacks.Add(newStack);

                // Trigger ui event
                if (uiInventory)
                {
                    uiInventory.OnAddNewItem(newStack, triggerUiPopup);
                }

                // Need to sort self, as nothing is triggered by the ui
                SortItems();
            }
        }
        // If there is already an item stack of the item in the inventory,
        // we have to change the number of items in it.
        else
        {
            // Change number
            stackWithItem.Num += num;

            // If the number if not 0, update stack
            if (!stackWithItem.IsEmpty)
            {
                if (uiInventory)
                {
                    // The popup stack carries only the amount gained, not the new total.
                    if (num > 0)
                    {
                        Item.Stack pickup = new Item.Stack(item, num);
                        if (triggerUiPopup)
                        {
                            uiInventory.OnPickedUpItem(pickup);
                        }
                    }
                    uiInventory.OnStackChanged(stackWithItem);
                }
            }
            // else delete item stack
            else
            {
                itemStacks.Remove(stackWithItem);
                if (uiInventory)
                {
                    uiInventory.OnRemoveItem(stackWithItem);
                }

                // Need to sort self, as nothing is triggered by the ui
                SortItems();
            }
        }
        // This needs a player in the level on every change, including during loading.
        LevelManager.Instance.GetPlayer().UpdateQuickSlotItem(false);
    }

    public void RemoveItem(Item item)
    {
        ChangeItemStack(item, -1, false);
    }

    public void RemoveItem(Item.Stack stack)
    {
        // Removes the whole amount of the given stack in one change.
        ChangeItemStack(stack.item, -stack.Num, false);
    }

    public void AddItem(Item item, bool triggerPickUp)
    {
        ChangeItemStack(item, 1, triggerPickUp);
    }

    public void AddItem(Item.Stack stack, bool triggerPickUp)
    {
        ChangeItemStack(stack.item, stack.Num, triggerPickUp);
    }

    /// <summary>
    /// Sorting happens only when a stack is added or removed. A change of count alone leaves the
    /// order as it is.
    /// </summary>
    private void SortItems()
    {
        // Uses the default comparison of Item.Stack, so Stack has to provide one.
        itemStacks.Sort();

        if (uiInventory)
        {
            uiInventory.OnSortItems(itemStacks);
        }
    }
}

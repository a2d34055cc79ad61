/*
 * Base item asset that holds an icon, name, description, stack limit and a save-trigger flag;
 * subclasses override GetItemType and OnUse. Items sort by ItemType order and then by name. The
 * nested Stack pairs an item with a count and sorts the same way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


[CreateAssetMenu(fileName = "Item", menuName = "Custom/Items/Item", order = 1)]
public class Item : ScriptableObject, IComparable<Item>
{
    [Serializable]
    public class Stack : IComparable<Stack>
    {
        public Item item;

        [SerializeField]
        private int num = 1;

        public Stack()
        {
            num = 1;
        }

        public Stack(Item item)
        {
            this.item = item;
            num = 1;
        }

        public Stack(Item item, int num)
        {
            this.item = item;
            this.num = num;
        }

        /// <summary>
        /// Setting Num clamps the value to 0..item.stackSize, so item must be set first. The
        /// constructors store their count without clamping.
        /// </summary>
        public int Num
        {
            get { return num; }

            set { SetNum(value); }
        }

        /// <summary>
        /// A stack counts as empty at zero or below, and Num never sets a value under zero.
        /// </summary>
        public bool IsEmpty
        {
            get { return num <= 0; }
        }

        private void SetNum(int value)
        {
            num = Mathf.Clamp(value, 0, item.stackSize);
        }

        /// <summary>
        /// Orders stacks by their items alone; counts are ignored.
        /// </summary>
        public int CompareTo(Stack other)
        {
            return this.item.CompareTo(other.item);
        }
    }

    /// <summary>
    /// Declaration order matters: CompareTo subtracts these values, so weapons sort before spells,
    /// usable items and other items.
    /// </summary>
    public enum ItemType
    {
        Weapon,
        Spell,
        Usable,
        None
    }

    [SerializeField]
    private Sprite inventoryIcon;

    [SerializeField]
    private string itemName = "itemName";

    [SerializeField, TextArea]
    private string description = "description";

    [SerializeField]
    private int stackSize = 99;

    [SerializeField]
    private bool triggersSave = true;


    public bool TriggersSave
    {
        get { return triggersSave; }
    }
  
    public virtual ItemType GetItemType()
    {
        return ItemType.None;
    }

    public string GetItemName()
    {
        return itemName;
    }

    public Sprite GetItemIconSprite()
    {
        return inventoryIcon;
    }

    public int GetStackSize()
    {
        return stackSize;
    }

    /// <summary>
    /// For example, a usable item gives "-Usable Item-", then two line breaks, then its
    /// description.
    /// </summary>
    public string GetItemDescription()
    {
        string typeText = string.Empty;

        ItemType myType = GetItemType();
        if (myType == ItemType.Weapon)
        {
            typeText = "-Weapon-";
        }
        else
        if (myType == ItemType.Spell)
        {
            typeText = "-Spell-";
        }
        else
        if (myType == ItemType.Usable)
        {
            typeText = "-Usable Item-";
        }
        else
        if (myType == ItemType.None)
        {
            typeText = "-Other Item-";
        }

        return typeText + "\n\n" + this.description;
    }

    // Called when a stack of items is used in the Inventory pauseInventoryMenu
    public virtual void OnUse(PlayerActor player)
    {
        Debug.Log("Use  as normal Item " + itemName + " - Intended?");
    }

    // Compares first by item type then alphabetically by name
    public int CompareTo(Item other)
    {
        // Example: Weapon (0) against Usable (2) gives -2, so the weapon comes first. Equal types
        // fall back to a string comparison of the names.
        int typeDifference = this.GetItemType() - other.GetItemType();

        if (typeDifference == 0)
        {
            return this.GetItemName().CompareTo(other.GetItemName());
        }
        else
        {
            return typeDifference;
        }
    }
}

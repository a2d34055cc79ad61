/*
 * Keeps a reference to a list of item stacks and a set of items that sit in quick slots, and
 * redraws the whole window as text after every change. The On methods are callbacks: each updates
 * that state and then calls Refresh. The buttons move the selection with wrap-around, equip the
 * selected item into a set, or ask the player to toggle its quick slot. Quick slot markers change
 * only through OnQuickSlotAssigned and OnRemoveItem, while equip set markers are read from the
 * player on each Refresh.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The inventory window: lists the item stacks, describes the selected one and lets the player
/// equip it into a set or put it into the quick slots. The pick-up text shows while the window is hidden.
/// </summary>
public class UIInventory : MonoBehaviour
{
    private const float PICK_UP_FADE_TIME = 0.25f;
    private const float PICK_UP_STAY_TIME = 1.5f;

    [SerializeField] private GameObject windowRoot;
    [SerializeField] private Text listText;
    [SerializeField] private Text descriptionText;
    [SerializeField] private Text pickUpText;
    [SerializeField] private Button previousButton;
    [SerializeField] private Button nextButton;
    [SerializeField] private Button quickSlotButton;
    [SerializeField] private Button[] equipSetButtons;

    private List<Item.Stack> stacks = new List<Item.Stack>();
    private HashSet<Item> quickSlotItems = new HashSet<Item>();
    private int selectedId;

    private void Start()
    {
        previousButton.onClick.AddListener(SelectPrevious);
        nextButton.onClick.AddListener(SelectNext);
        quickSlotButton.onClick.AddListener(ToggleQuickSlot);
        // Copying i into set on each iteration gives each listener its own value; capturing i
        // directly would make every button use the value i has after the loop. Button i maps to
        // EquipSet value i.
        for (int i = 0; i < equipSetButtons.Length; i++)
        {
            PlayerActor.EquipSet set = (PlayerActor.EquipSet)i;
            equipSetButtons[i].onClick.AddListener(() => EquipSelected(set));
        }
    }

    public void CreateNew(List<Item.Stack> itemStacks)
    {
        // The list is shared, not copied, so later changes the caller makes to it appear on the
        // next Refresh.
        stacks = itemStacks;
        // A new inventory starts with no quick slot markers and the first stack selected.
        quickSlotItems.Clear();
        selectedId = 0;
        Refresh();
    }

    public void OnAddNewItem(Item.Stack stack, bool popup)
    {
        if (popup)
        {
            OnPickedUpItem(stack);
        }
        Refresh();
    }

    public void OnPickedUpItem(Item.Stack stack)
    {
        // For example, 3 of an item named Potion shows as "+3 Potion", which fades in over 0.25
        // seconds and stays for 1.5.
        pickUpText.text = "+" + stack.Num + " " + stack.item.GetItemName();
        StartCoroutine(HelpUtil.FadeAlphaInOut(pickUpText, 0f, 1f, PICK_UP_FADE_TIME, 0f, PICK_UP_STAY_TIME, true));
    }

    public void OnStackChanged(Item.Stack stack)
    {
        Refresh();
    }

    public void OnRemoveItem(Item.Stack stack)
    {
        // Removes the quick slot marker for the item of the removed stack.
        quickSlotItems.Remove(stack.item);
        Refresh();
    }

    public void OnSortItems(List<Item.Stack> itemStacks)
    {
        stacks = itemStacks;
        Refresh();
    }

    public void OnQuickSlotAssigned(Item.Stack stack, bool assigned)
    {
        if (assigned)
        {
            quickSlotItems.Add(stack.item);
        }
        else
        {
            quickSlotItems.Remove(stack.item);
        }
        Refresh();
    }

    // Lists the stacks with their count, quick slot and equip sets, and describes the selected item
    public void Refresh()
    {
        // Clamping keeps the selection valid after the list shrinks: with 3 stacks, a selectedId
        // of 5 becomes 2, and an empty list gives 0.
        selectedId = stacks.Count > 0 ? Mathf.Clamp(selectedId, 0, stacks.Count - 1) : 0;
        // Without a LevelManager there is no player, so the loop below adds no set markers.
        PlayerActor player = LevelManager.Instance ? LevelManager.Instance.GetPlayer() : null;
        string list = string.Empty;
        for (int i = 0; i < stacks.Count; i++)
        {
            Item item = stacks[i].item;
            // A line looks like "> Potion x3 [Q] [2]": selected, in a quick slot, and equipped in
            // the second set. Set numbers shown start at 1.
            list += (i == selectedId ? "> " : "  ") + item.GetItemName() + " x" + stacks[i].Num;
            if (quickSlotItems.Contains(item))
            {
                list += " [Q]";
            }
            for (int set = 0; player && set < (int)PlayerActor.EquipSet.Count; set++)
            {
                PlayerActor.ItemSet itemSet = player.GetEquipSets()[set];
                // Null sets are skipped, and the item is matched as either the weapon or the magic
                // of the set.
                if (itemSet != null && (itemSet.weaponItem == item || itemSet.magicItem == item))
                {
                    list += " [" + (set + 1) + "]";
                }
            }
            list += "\n";
        }
        listText.text = list;
        descriptionText.text = stacks.Count > 0 ? stacks[selectedId].item.GetItemDescription() : string.Empty;
    }

    private Item GetSelectedItem()
    {
        // With an empty list, selectedId 0 is not below a Count of 0, so this returns null.
        return selectedId < stacks.Count ? stacks[selectedId].item : null;
    }

    private void SelectPrevious()
    {
        // Adding Count before subtracting keeps the dividend non-negative, because C#'s % keeps
        // the sign of the dividend. With 4 stacks, selection 0 moves to 3.
        selectedId = stacks.Count > 0 ? (selectedId + stacks.Count - 1) % stacks.Count : 0;
        Refresh();
    }

    private void SelectNext()
    {
        // With 4 stacks, selection 3 wraps to 0.
        selectedId = stacks.Count > 0 ? (selectedId + 1) % stacks.Count : 0;
        Refresh();
    }

    private void EquipSelected(PlayerActor.EquipSet set)
    {
        // The as cast gives null for items that are not EquipableItem, so those items are ignored.
        EquipableItem item = GetSelectedItem() as EquipableItem;
        if (item)
        {
            item.OnUse(LevelManager.Instance.GetPlayer(), set);
        }
    }

    private void ToggleQuickSlot()
    {
        Item item = GetSelectedItem();
        if (item && item.GetItemType() == Item.ItemType.Usable)
        {
            // Only Usable items are passed to the player. This method asks the player to flip the
            // slot but does not change quickSlotItems itself; that set changes when
            // OnQuickSlotAssigned is called.
            LevelManager.Instance.GetPlayer().SetQuickSlotItem(item, !quickSlotItems.Contains(item), true);
        }
    }

    public void Show()
    {
        windowRoot.SetActive(true);
        // Refreshing on show picks up equip set changes, which have no callback in this class.
        Refresh();
    }

    public void Hide()
    {
        windowRoot.SetActive(false);
    }
}

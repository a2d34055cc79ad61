/*
 * A loot container that gives its item stacks to the player's inventory when its Activatable
 * fires, then hides and is destroyed one second later. In OncePerGame mode it adds itself once to
 * the save's totalItems, increments foundItems when taken, and on later loads destroys itself in
 * Start if its position-and-scene flag is set. Start never removes an OncePerLevel container
 * because of an earlier pickup; taking one only saves the current slot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PickupItem : MonoBehaviour
{
    public enum UseMode
    {
        OncePerLevel,
        OncePerGame
    }

    [SerializeField]
    UseMode mode = UseMode.OncePerGame;
    [SerializeField]
    bool debugBag = false;
    [SerializeField]
    SpriteRenderer lightSprite;
    [SerializeField]
    MySound openSound;
    [SerializeField]
    SpriteRenderer visual;
    [SerializeField]
    Activatable activatable;
    [SerializeField]
    List<Item.Stack> itemsStacks;
    public VoidEvent onPickUpEvent;
    [SerializeField]
    bool debugStay = false;

    bool used = false;

    private string GetTotalCountedString()
    {
        return SaveGameManager.CreateProgressString("LootBagCounted", gameObject);
    }

    private void Start()
    {
        debugStay = false;

        // Debug containers exist only while the debug save slot is active.
        if (debugBag)
        {
            if (!SaveGameManager.Instance.IsDebugSlot)
            {
                Destroy(gameObject);
                return;
            }
        }

        if (mode == UseMode.OncePerGame)
        {
            // Guarded by a per-object flag, so that totalItems is counted once for this container;
            // the save is requested with a 0.5 delay.
            if (!SaveGameManager.Instance.HasFlag(GetTotalCountedString()))
            {
                SaveGameManager.Instance.GetCurrentLoadedSaveGame().totalItems++;
                SaveGameManager.Instance.SetFlag(GetTotalCountedString(), false);
                LevelManager.Instance.SaveIn(0.5f);
            }

            if (!debugStay)
            {
                if (SaveGameManager.Instance.HasFlag(GetProgressString()))
                {
                    Destroy(gameObject);
                    return;
                }
            }
        }

        if (itemsStacks.Count == 0)
        {
            Debug.Log("PickupItem " + gameObject.name + " has no items! Destroying it.");
            Destroy(gameObject);
            return;
        }

        if (activatable)
        {
            activatable.onActivation.AddListener(Take);
        }
    }

    public void Take()
    {
        // Ignores repeated activations during the second before the object is destroyed.
        if (used)
        {
            return;
        }

        PlayerActor player = LevelManager.Instance.GetPlayer();
        if (player)
        {
            visual.enabled = false;
            gameObject.layer = LevelManager.Instance.NoneLayer;
            used = true;
            openSound.Play();

            onPickUpEvent.Invoke();
            //Add all items.
            for (int i = itemsStacks.Count - 1; i >= 0; i--)
            {
                player.GetInventory().AddItem(itemsStacks[i], true);
            }
        }

        // Runs even when no player was found, so the flag and counters update regardless.
        if (mode == UseMode.OncePerGame)
        {
            SaveGameManager.Instance.GetCurrentLoadedSaveGame().foundItems++;
            SaveGameManager.Instance.SetFlag(GetProgressString(), true);
        }
        else
        {
            SaveGameManager.Instance.SaveCurrentSlot(false);
        }


        if (lightSprite)
        {
            lightSprite.enabled = false;
        }

        Destroy(gameObject, 1);
    }

    private string GetProgressString()
    {
        // Positions are scaled by 20 and truncated towards zero, so containers closer than 0.05
        // units share an id. Example: (1.23, -0.51) gives "ItemPickup24_-10" followed by the scene
        // name.
        return "ItemPickup" +
            ((int)(gameObject.transform.position.x * 20)).ToString() + "_" +
            ((int)(gameObject.transform.position.y * 20)).ToString() + SceneManager.GetActiveScene().name;
    }

    public void SetItems(List<Item.Stack> itemStacks)
    {
        itemsStacks = itemStacks;
    }

    public void SetMode(UseMode mode)
    {
        this.mode = mode;
    }
}

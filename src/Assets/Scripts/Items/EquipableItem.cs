/*
 * Item asset for a weapon or a spell that the player equips into an equipment set. Its equip type
 * decides the inventory ItemType, and it supplies the prefab shown in the hand.
 */
using UnityEngine;


[CreateAssetMenu(fileName = "EquipItem", menuName = "Custom/Items/EquipItem", order = 1)]
public class EquipableItem : Item
{
    public enum EquipType
    {
        Weapon,
        Spell
    }

    [SerializeField]
    private EquipType equipType;

    [SerializeField]
    private GameObject handPrefab;



    public EquipType GetEquipType()
    {
        return equipType;
    }

    public GameObject GetItemHandPrefab()
    {
        return handPrefab;
    }

    /// <summary>
    /// Using it without a set does nothing; equipping goes through the overload that takes an
    /// EquipSet.
    /// </summary>
    public override void OnUse(PlayerActor player)
    {

    }


    public void OnUse(PlayerActor actor, PlayerActor.EquipSet set)
    {
        actor.EquipItem(this, set, false);
    }




    public override ItemType GetItemType()
    {
        if (equipType == EquipType.Spell)
        {
            return ItemType.Spell;
        }
        else
        if (equipType == EquipType.Weapon)
        {
            return ItemType.Weapon;
        }

        return ItemType.None;
    }
}

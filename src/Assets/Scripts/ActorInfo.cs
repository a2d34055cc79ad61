/*
 * A ScriptableObject asset describing one kind of actor: its name, base health, mana and speed,
 * the experience it grants, its attributes and a table of item drops. GetAttributes builds a new
 * ActorAttributes from the stored one instead of returning the field.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "ActorInfo", menuName = "Custom/ActorInfo", order = 1)]
public class ActorInfo : ScriptableObject {

	[SerializeField]
	private string actorName;
	[SerializeField]
	private float baseHealth;
	[SerializeField]
	private float baseMana;
	[SerializeField]
	private float baseSpeed;
	[SerializeField]
	private int experiencePoints;
	[SerializeField]
	private ActorAttributes attributes;

	[System.Serializable]
	public class ItemDrop {

		public Item.Stack itemStack;
		[Range(0, 1)]
		public float dropChance = 0.5f;
	}

	[SerializeField]
	private List<ItemDrop> itemDrops;

	public string GetActorName() {
		return actorName;
	}

	public float GetBaseHealth() {
		return baseHealth;
	}

	public float GetBaseMana() {
		return baseMana;
	}

	public ActorAttributes GetAttributes() {
		return new ActorAttributes(attributes);
	}

	public int GetExp() {
		return experiencePoints;
	}

	public float GetBaseSpeed() {
		return baseSpeed;
	}

	/// <summary>
	/// Each drop is rolled independently against Random.value, which lies in [0,1]. With a
	/// dropChance of 0.3 the item drops when the roll is below 0.3. A chance of 0 never drops.
	/// </summary>
	public List<Item.Stack> GetItemDrops() {
		List<Item.Stack> stacks = new List<Item.Stack>();
		for(int i = 0; i < itemDrops.Count; i++) {
			float rand = Random.value;
			if(rand < itemDrops[i].dropChance) {
				// A rolled drop whose count is zero or less is skipped with a warning.
				if(itemDrops[i].itemStack.Num > 0) {
					// The stored stack itself is added to the result, not a new one.
					stacks.Add(itemDrops[i].itemStack);
				}
				else {
					Debug.LogWarning("ItemDrop " + itemDrops[i].itemStack.item.name + " from Actor: " + this.name + " has no number to drop!");
				}
			}
		}
		return stacks;
    }
}

/*
 * Drives the player-controlled Actor on the same GameObject: each frame it reads movement, aiming
 * and button input, turns them into move and look directions, and fires the actions of the active
 * equipment set, dodge, the current quick item and the use action. It keeps three equipment sets,
 * each holding a weapon and a spell item with the hand object made from its prefab and that
 * object's ActorAction, and only the active set's hand objects stay enabled. Quick-slot items are
 * a list of inventory stacks, chosen by an index that wraps around. Start wires health, mana and
 * experience events and registers BeforeSlotSave so each slot save first copies player state into
 * the save game. It then restores attributes, position, inventory, equipment and quick slots from
 * the loaded save, and equipSets must be filled before that because equipping writes into them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// RequireComponent makes Unity add an Actor beside this component, and Start fetches it with
/// GetComponent.
/// </summary>
[RequireComponent(typeof(Actor))]
public class PlayerActor : MonoBehaviour
{
	/// <summary>
	/// Values index equipSets; Count is the array length and the modulus for cycling, not a
	/// selectable set.
	/// </summary>
	public enum EquipSet
	{
		One = 0,
		Two = 1,
		Three = 2,
		Count = 3,
	}

	/// <summary>
	/// One loadout: the equipped items, the hand objects instantiated for them and the ActorAction
	/// found in each hand object; a field stays null while nothing of that kind is equipped.
	/// </summary>
	public class ItemSet
	{
		public Item weaponItem = null;
		public Item magicItem = null;
		public GameObject weaponRoot = null;
		public GameObject magicRoot = null;
		public ActorAction weaponAction = null;
		public ActorAction magicAction = null;
	}
	
	/// <summary>
	/// Restocked as a full stack and put into the quick slots by RefillHealthPotions.
	/// </summary>
	[SerializeField] private Item healthPotion = null;
	/// <summary>
	/// Added in Start when the level info asks for start items, but only for items the inventory
	/// does not hold yet.
	/// </summary>
	[SerializeField] private Item.Stack[] startItems = null;
	[SerializeField] private GameObject camFocusPoint = null;
	[SerializeField] private SpriteRenderer lightSource = null;
	/// <summary>
	/// Fired by the Activate button, which works even while canUseSkills is false.
	/// </summary>
	[SerializeField] private ActorAction useAction = null;
	[SerializeField] private ActorAction dodgeAction = null;
	/// <summary>
	/// Parents under which EquipItem places the weapon and spell hand objects.
	/// </summary>
	[SerializeField] private GameObject weaponHand = null;
	[SerializeField] private GameObject magicHand = null;
	[SerializeField] private MySound quickItemSound = null;
	[SerializeField] private PlayerInventory playerInventory = null;
	/// <summary>
	/// Switched off and on again in LevelUp, which restarts the object each time.
	/// </summary>
	[SerializeField] private GameObject levelUpRoot = null;

	private EquipSet currentSet = EquipSet.One;
	/// <summary>
	/// Entries stay null until Start creates one ItemSet per slot.
	/// </summary>
	private ItemSet[] equipSets = new ItemSet[(int)EquipSet.Count];
	/// <summary>
	/// Input may push this outside the list range; UpdateQuickSlotItem wraps it back before it is
	/// used.
	/// </summary>
	private int currentQuickSlotItemId = 0;
	/// <summary>
	/// Holds the stacks returned by the inventory's GetItemStack, so removal and the IsEmpty check
	/// work on those stack objects.
	/// </summary>
	private List<Item.Stack> quickSlotItems = new List<Item.Stack>();
	private bool canUseSkills = true;
	/// <summary>
	/// Base move speed stored when noclip is turned on and restored when it is turned off.
	/// </summary>
	private float oldBaseSpeed = 0f;
	private Actor playerActor = null;
	
	/// <summary>
	/// Edge detection: cur is whether the axis is held this frame, old is its value at the end of
	/// the last Update.
	/// </summary>
	private bool curSetAxisPressed = false;
	private bool oldSetAxisPressed = false;
	float setAxis = 0f;
	
	private bool curItemAxisPressed = false;
	private bool oldItemAxisPressed = false;
	float itemAxis = 0f;

	public ItemSet[] GetEquipSets()
	{
		return this.equipSets;
	}

	public PlayerInventory GetInventory()
	{
		return this.playerInventory;
	}

	public void SetCanUseSkills(bool canUseSkills)
	{
		this.canUseSkills = canUseSkills;
	}

	public int GetExpHurdle()
	{
		// Unspent attribute points count as levels already reached, so level 3 with 2 unspent
		// points asks for the hurdle of 5.
		return SaveGameManager.GetExpHurdle(playerActor.Attributes.GetLevel() + SaveGameManager.Instance.GetCurrentLoadedSaveGame().playerUnspendAtrributePoints);
	}

	public GameObject GetFocusPoint()
	{
		// Prefers the look-feedback object as the focus and falls back to the actor's own
		// GameObject.
		LookFeedback lookFeedback = playerActor.GetLookFeedback();

		if (lookFeedback)
		{
			return lookFeedback.gameObject;
		}

		return playerActor.transform.gameObject;
	}

	public Actor GetPlayerActor()
	{
		return this.playerActor;
	}
	
	void Start()
	{
		playerActor = GetComponent<Actor>();

		// A missing Health only logs a warning here, so the hit and death listeners are not
		// attached.
		if (playerActor.GetHealth())
		{
			playerActor.GetHealth().onHealthChanged.AddListener(OnHit);
			playerActor.GetHealth().onZeroHealth.AddListener(OnZeroHealth);
		}
		else
		{
			Debug.LogWarning("PlayerActor has not Health component!");
		}

		playerActor.onNotEnoughMana.AddListener(OnNotEnoughMana);
		playerActor.onExpChange.AddListener(OnExpChanged);

		SaveGameManager.Instance.AddBeforeSaveSlotListener(BeforeSlotSave);

		LevelManager.Instance.SetPlayer(this);
		
		// Must run before LoadSaveGame, because TryEquip writes into these sets.
		for (int i = 0; i < equipSets.Length; i++)
		{
			equipSets[i] = new ItemSet();
		}

		LoadSaveGame();

		Vector2 playerHealthAndManaPercent = LevelManager.Instance.GetPlayerHealthAndMana();
		// The vector packs health percent in x and mana percent in y.
		SetHealthAndManaPercent(playerHealthAndManaPercent.x, playerHealthAndManaPercent.y);

		// Runs after equipping: the default set One is switched off and the saved set switched on,
		// so only its hand objects stay visible.
		ChangeEquipSet((EquipSet)SaveGameManager.Instance.GetCurrentLoadedSaveGame().equipSet);

		currentQuickSlotItemId = SaveGameManager.Instance.GetCurrentLoadedSaveGame().itemId;
		// Wraps the saved index to the restored list size; nothing has changed yet, so nothing is
		// saved.
		UpdateQuickSlotItem(false);

		UpdateExpText();

		if (LevelManager.Instance.GetLevelInfo().GiveStartItems())
		{
			for (int i = 0; i < startItems.Length; i++)
			{
				if (!playerInventory.HasItem(startItems[i].item))
				{
					playerInventory.AddItem(startItems[i], false);
				}
			}
		}
	}

	void OnExpChanged()
	{
		// Loops so a large gain can grant several levels, and the hurdle is read again after each
		// level-up. For example, with 250 exp and a hurdle of 100, exp drops to 150 and a point is
		// granted; if the next hurdle is 150, exp drops to 0 and another point is granted.
		while (playerActor.GetExp() >= GetExpHurdle())
		{
			playerActor.SetExp(playerActor.GetExp() - GetExpHurdle());

			LevelUp(1);
		}

		// Saves after every experience change, whether or not a level was gained.
		SaveGameManager.Instance.SaveCurrentSlot(false);
		UpdateExpText();
	}

	void UpdateExpText()
	{
		UIManager.Instance.SetExpText(playerActor.GetExp(), GetExpHurdle());
	}

	void ChangeEquipSet(EquipSet set)
	{
		// Hides the old set's hand objects before showing the new one; choosing the set already
		// active just hides and shows it again.
		ItemSet curSet = equipSets[(int)currentSet];
		
		if (curSet.magicRoot)
		{
			curSet.magicRoot.SetActive(false);
		}

		if (curSet.weaponRoot)
		{
			curSet.weaponRoot.SetActive(false);
		}

		currentSet = set;

		curSet = equipSets[(int)currentSet];

		if (curSet.magicRoot)
		{
			curSet.magicRoot.SetActive(true);
		}

		if (curSet.weaponRoot)
		{
			curSet.weaponRoot.SetActive(true);
		}

		SetWeaponAndSpellUI(curSet, set);
	}
	
	void Update()
	{
		if (UIManager.Instance.GameIsPaused || LevelManager.Instance.LevelIsFading)
		{
			return;
		}

		// Normalized so diagonal movement is no faster than straight movement; no input stays a
		// zero vector.
		Vector3 inputDirection = new Vector3(Input.GetAxisRaw("MoveX"), Input.GetAxisRaw("MoveY"), 0f);
		inputDirection.Normalize();

		playerActor.SetMoveDirection(inputDirection);

		if (JoystickManager.IsJoystickConnected)
		{
			// Right-stick aim; below the dead zone the previous look direction is kept.
			Vector2 lookDir = new Vector3(Input.GetAxis("LookX"), Input.GetAxis("LookY"));
			float magnitude = lookDir.magnitude;

			if (magnitude > JoystickManager.JoyStickDeadZone)
			{
				playerActor.SetLookDir(lookDir / magnitude);
			}
		}
		else
		{
			// With a mouse, aim points from the actor's center to the cursor in world space, with
			// z flattened for the 2D plane.
			Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			mousePosition.z = 0f;

			Vector3 lookDir = mousePosition - playerActor.GetCenter();
			lookDir.z = 0f;

			lookDir.Normalize();
			
			playerActor.SetLookDir(lookDir);
		}

		// A dot product below -0.5 means moving more than 120 degrees away from the look
		// direction, so walking backwards runs at 75% speed.
		float dot = Vector3.Dot(inputDirection, playerActor.GetLookDirection());

		if (dot < -0.5f)
		{
			playerActor.SetSpeedPercent(.75f);
		}
		else
		{
			playerActor.SetSpeedPercent(1f);
		}

		// Axis
		UpdateAxis();

		// Actions
		if (canUseSkills)
		{
			// Releasing either attack button calls TryStopAction on the actor, not on the specific
			// action.
			ActorAction weaponAction = equipSets[(int)currentSet].weaponAction;

			if (weaponAction)
			{
				if (Input.GetButtonDown("WeaponAttack"))
				{
					weaponAction.TryAction();
				}
				else if (Input.GetButtonUp("WeaponAttack"))
				{
					playerActor.TryStopAction();
				}
			}

			ActorAction magicAction = equipSets[(int)currentSet].magicAction;

			if (magicAction)
			{
				if (Input.GetButtonDown("SpellAttack"))
				{
					magicAction.TryAction();
				}
				else if (Input.GetButtonUp("SpellAttack"))
				{
					playerActor.TryStopAction();
				}
			}

			// This else-if chain handles at most one of these inputs per frame, with earlier
			// branches taking priority.
			if (Input.GetButtonDown("Dodge"))
			{
				dodgeAction.TryAction();
			}
			else if (Input.GetButtonDown("UseItem"))
			{
				UseCurrentQuickItem();
			}
			else if (IsSetAxisClicked())
			{
				if (setAxis > 0f)
				{
					// A positive axis steps back: from One (0), (3 - 1 + 0) % 3 = 2, which is
					// Three. A negative axis steps forward: from Three, (1 + 2) % 3 = 0, which is
					// One.
					ChangeEquipSet((EquipSet)(((int)EquipSet.Count - 1 + (int)currentSet) % (int)EquipSet.Count));
				}
				else if (setAxis < 0f)
				{
					ChangeEquipSet((EquipSet)((1 + (int)currentSet) % (int)EquipSet.Count));
				}
			}
			else if (IsItemAxisClicked())
			{
				if (itemAxis > 0f)
				{
					// Can leave the list range; UpdateQuickSlotItem wraps the index.
					currentQuickSlotItemId += 1;

					UpdateQuickSlotItem(false);
				}
				else if (itemAxis < 0f)
				{
					currentQuickSlotItemId -= 1;

					UpdateQuickSlotItem(false);
				}
			}
			else if (Input.GetButtonDown("Set1"))
			{
				ChangeEquipSet(EquipSet.One);
			}
			else if (Input.GetButtonDown("Set2"))
			{
				ChangeEquipSet(EquipSet.Two);
			}
			else if (Input.GetButtonDown("Set3"))
			{
				ChangeEquipSet(EquipSet.Three);
			}
		}

		// Activate Level Sprung Actions (activatable ActionInvokers like doors etc.)
		if (Input.GetButtonDown("Activate"))
		{
			useAction.TryAction();
		}

		// Print secret
		if (Input.GetKeyDown(KeyCode.P))
		{
			print(SaveGameManager.Instance.GetCurrentLoadedSaveGame().foundSecrets + " / "
				+ SaveGameManager.Instance.GetCurrentLoadedSaveGame().totalSecrets);

			print(SaveGameManager.Instance.GetCurrentLoadedSaveGame().foundItems + " / "
				+ SaveGameManager.Instance.GetCurrentLoadedSaveGame().totalItems);
		}

		// Copied after all click checks, so a click is reported for only the first frame the axis
		// is held.
		oldSetAxisPressed = curSetAxisPressed;
		oldItemAxisPressed = curItemAxisPressed;
	}

	bool IsSetAxisClicked()
	{
		return curSetAxisPressed && !oldSetAxisPressed;
	}

	bool IsItemAxisClicked()
	{
		return curItemAxisPressed && !oldItemAxisPressed;
	}

	void UpdateAxis()
	{
		setAxis = Input.GetAxisRaw("NextSet");
		
		// Any non-zero value, in either direction, counts as pressed.
		if (setAxis != 0f)
		{
			if (!curSetAxisPressed)
			{
				curSetAxisPressed = true;
			}
		}
		else if (setAxis == 0f)
		{
			curSetAxisPressed = false;
		}
		
		itemAxis = Input.GetAxisRaw("NextItem");
		
		if (itemAxis != 0f)
		{
			if (!curItemAxisPressed)
			{
				curItemAxisPressed = true;
			}
		}
		else if (itemAxis == 0f)
		{
			curItemAxisPressed = false;
		}
	}

	bool QuickSlotItemsContains(Item item)
	{
		// Compares Item references, not stacks.
		for (int i = 0; i < quickSlotItems.Count; i++)
		{
			if (quickSlotItems[i].item == item)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Adds the item's inventory stack when assigned is true and it is missing, or removes it when
	/// assigned is false and it is present. The UI is notified and the quick-slot display refreshed
	/// only when the list actually changed.
	/// </summary>
	public void SetQuickSlotItem(Item item, bool assigned, bool save)
	{
		Item.Stack stack = playerInventory.GetItemStack(item);
		bool itemAssigned = QuickSlotItemsContains(item);

		bool itemAssignmentChanges = false;

		if (assigned)
		{
			if (!itemAssigned)
			{
				quickSlotItems.Add(stack);
				itemAssignmentChanges = true;
			}
		}
		else
		{
			if (itemAssigned)
			{
				quickSlotItems.Remove(stack);
				itemAssignmentChanges = true;
			}
		}

		if (itemAssignmentChanges)
		{
			UIManager.Instance.GetUIInventory().OnQuickSlotAssigned(stack, assigned);
			UpdateQuickSlotItem(save);
		}
	}

	public void UpdateQuickSlotItem(bool save)
	{
		if (quickSlotItems.Count > 0)
		{
			// Adding Count first lets a step below zero wrap: index -1 with 3 items gives (-1 + 3)
			// % 3 = 2, and index 3 gives 0.
			currentQuickSlotItemId = (currentQuickSlotItemId + quickSlotItems.Count) % quickSlotItems.Count;

			// The neighbours wrap the same way; with a single item, previous, current and next are
			// all the same stack.
			int next = (currentQuickSlotItemId + quickSlotItems.Count + 1) % quickSlotItems.Count;
			int prev = (currentQuickSlotItemId + quickSlotItems.Count - 1) % quickSlotItems.Count;

			UIManager.Instance.SetPrevQuickItem(quickSlotItems[prev]);
			UIManager.Instance.SetCurQuickItem(quickSlotItems[currentQuickSlotItemId]);
			UIManager.Instance.SetNextQuickItem(quickSlotItems[next]);
		}
		else
		{
			// An empty list resets the index and clears all three quick-item UI slots.
			currentQuickSlotItemId = 0;
			UIManager.Instance.SetCurQuickItem(null);
			UIManager.Instance.SetPrevQuickItem(null);
			UIManager.Instance.SetNextQuickItem(null);
		}

		if (save)
			SaveGameManager.Instance.SaveCurrentSlot(false);
	}

	public void LevelUp(int num, bool save = false)
	{
		// A level-up grants an unspent attribute point rather than raising the level directly;
		// because GetExpHurdle counts these points, the next hurdle rises too.
		SaveGameManager.Instance.GetCurrentLoadedSaveGame().playerUnspendAtrributePoints += num;
		levelUpRoot.SetActive(false);
		levelUpRoot.SetActive(true);

		playerActor.RefillManaAndHealth();

		if (save)
		{
			SaveGameManager.Instance.SaveCurrentSlot(false);
		}

		UpdateExpText();
	}

	void UseCurrentQuickItem()
	{
		// Quick items are used only while the actor is in State.None.
		if (quickSlotItems.Count > 0 && playerActor.GetState() == Actor.State.None)
		{
			quickSlotItems[currentQuickSlotItemId].item.OnUse(this);
			
			// Read before the stack may be removed below.
			bool triggerSave = quickSlotItems[currentQuickSlotItemId].item.TriggersSave;

			if (quickItemSound)
			{
				quickItemSound.Play();
			}

			UIManager.Instance.StartQuickItemFlash();
			playerActor.TheAnimator.TriggerUse();

			// An emptied stack leaves the quick slots; the index can then equal Count, which
			// UpdateQuickSlotItem wraps to 0.
			if (quickSlotItems[currentQuickSlotItemId].IsEmpty)
			{
				quickSlotItems.RemoveAt(currentQuickSlotItemId);
			}

			UpdateQuickSlotItem(triggerSave);
		}
	}

	void OnNotEnoughMana()
	{
		UIManager.Instance.GetPlayerManaBar().Flash();
	}
	
	void OnHit(Health health, float delta, Projectile projectile, Actor source)
	{
		// Only damage, meaning a negative delta, shakes the camera; healing does not.
		if (delta < 0f)
		{
			if (LevelManager.Instance && LevelManager.Instance.GetGameCamera())
			{
				LevelManager.Instance.GetGameCamera().DefaultShake();
			}
		}
	}

	void OnZeroHealth(Health health, float delta, Actor source)
	{
		// Loses a fixed fraction of current exp; the int cast drops the fraction, so 99 exp at 10%
		// loses 9.
		playerActor.AddExp(-(int)(playerActor.GetExp() * SaveGameManager.EXP_LOST_PER_DEATH_PERCENT));

		LevelManager.Instance.GetGameCamera().DeathZoom();
	}

	public void LoadSaveGame()
	{
		SaveGame saveGame = SaveGameManager.Instance.GetCurrentLoadedSaveGame();

		playerActor.SetAttributes(saveGame.GetPlayerAttributes());

		LevelManager.SpawnInfo spawnInfo = LevelManager.Instance.GetPlayerSpawnPos();

		// The position is set only when the spawn lookup succeeds; otherwise the player stays
		// where the scene placed it.
		if (spawnInfo.success)
		{
			playerActor.SetPosition(spawnInfo.pos);
		}

		playerActor.SetExp(saveGame.experiencePoints);

		// This local shadows the startItems field; quick slots and equipment are restored from the
		// save only when it is true.
		bool startItems = LevelManager.Instance.GetLevelInfo().GiveStartItems();

		playerInventory.LoadInventory(saveGame, !startItems);

		if (startItems)
		{
			SetQuickSlotItems(saveGame.GetQuickSlotItems());
			
			// Saved names are resolved through ItemDatabase; TryEquip skips anything that is not
			// an EquipableItem, which leaves that slot empty.
			TryEquip(ItemDatabase.Instance.GetItem(saveGame.set1Weapon), EquipSet.One, false);
			TryEquip(ItemDatabase.Instance.GetItem(saveGame.set1Magic), EquipSet.One, false);
			TryEquip(ItemDatabase.Instance.GetItem(saveGame.set2Weapon), EquipSet.Two, false);
			TryEquip(ItemDatabase.Instance.GetItem(saveGame.set2Magic), EquipSet.Two, false);
			TryEquip(ItemDatabase.Instance.GetItem(saveGame.set3Weapon), EquipSet.Three, false);
			TryEquip(ItemDatabase.Instance.GetItem(saveGame.set3Magic), EquipSet.Three, false);
		}

		SetDifficulty(saveGame.GetDifficulty());

		// Potions are refilled only for checkpoint or unknown spawns.
		if (spawnInfo.spawnType == LevelManager.SpawnInfo.SpawnType.Checkpoint ||
			spawnInfo.spawnType == LevelManager.SpawnInfo.SpawnType.Unknown)
		{
			RefillHealthPotions();
		}
	}

	void SetDifficulty(SaveGame.Difficulty difficulty)
	{
		// The difficulty maps to a damage factor on the player's Health.
		playerActor.GetHealth().SetDamageFactor(SaveGameManager.GetDamageReduceFactor(difficulty));
	}

	public void BeforeSlotSave(SaveGame saveGame)
	{
		// The counterpart of LoadSaveGame, filling the SaveGame passed in before the slot is
		// written.
		saveGame.playerPosX = playerActor.GetPosition().x;
		saveGame.playerPosY = playerActor.GetPosition().y;

		saveGame.SetPlayerAttributes(playerActor.Attributes);

		playerInventory.SaveInventory(saveGame);

		saveGame.SetQuickSlotItems(GetQuickSlotItems());

		saveGame.experiencePoints = playerActor.GetExp();
		// The quick-slot index and active set are stored so Start can restore them.
		saveGame.itemId = currentQuickSlotItemId;
		saveGame.equipSet = (int)currentSet;

		ItemSet set = equipSets[(int)EquipSet.One];

		SaveItemSet(set, ref saveGame.set1Weapon, ref saveGame.set1Magic);
		
		set = equipSets[(int)EquipSet.Two];

		SaveItemSet(set, ref saveGame.set2Weapon, ref saveGame.set2Magic);
		
		set = equipSets[(int)EquipSet.Three];

		SaveItemSet(set, ref saveGame.set3Weapon, ref saveGame.set3Magic);
	}

	void SetQuickSlotItems(List<Item> list)
	{
		for (int i = 0; i < list.Count; i++)
		{
			SetQuickSlotItem(list[i], true, false);
		}
	}

	/// <summary>
	/// Stores only item references; loading looks the stacks up again through SetQuickSlotItem.
	/// </summary>
	List<Item> GetQuickSlotItems()
	{
		List<Item> list = new List<Item>();

		for (int i = 0; i < quickSlotItems.Count; i++)
		{
			list.Add(quickSlotItems[i].item);
		}

		return list;
	}

	/// <summary>
	/// The save argument is not passed on; EquipItem is always called with false here.
	/// </summary>
	void TryEquip(Item item, EquipSet set, bool save)
	{
		EquipableItem equipItem = item as EquipableItem;

		if (equipItem)
		{
			EquipItem(equipItem, set, false);
		}
	}

	/// <summary>
	/// An empty slot is stored as an empty string.
	/// </summary>
	void SaveItemSet(ItemSet set, ref string weaponName, ref string magicName)
	{
		if (set.weaponItem)
		{
			weaponName = set.weaponItem.GetItemName();
		}
		else
		{
			weaponName = string.Empty;
		}

		if (set.magicItem)
		{
			magicName = set.magicItem.GetItemName();
		}
		else
		{
			magicName = string.Empty;
		}
	}

	public void SetAttributes(ActorAttributes attributes)
	{
		// Percentages are read before the attributes change; if a value was exactly full, it is
		// refilled afterwards so a raised maximum starts full.
		float healthPercent = GetPlayerActor().GetHealth().GetPercent();
		float manaPercent = GetPlayerActor().GetManaPercent();

		playerActor.SetAttributes(attributes);

		if (healthPercent == 1f)
		{
			GetPlayerActor().GetHealth().Refill();
		}

		if (manaPercent == 1f)
		{
			GetPlayerActor().RefillMana();
		}
	}

	public SpriteRenderer GetLightSource()
	{
		return lightSource;
	}

	public void EquipItem(EquipableItem item, EquipSet set, bool save)
	{
		// Each equip makes a new hand object from the prefab, and the first ActorAction in its
		// children becomes the slot's action.
		GameObject newGo = Instantiate(item.GetItemHandPrefab());
		ActorAction actorAction = newGo.GetComponentInChildren<ActorAction>();

		// Sorting uses the player's pivot so the hand object layers with the player sprite.
		ZOrderDynamic zOrder = HelpUtil.GetComponentRecursive<ZOrderDynamic>(newGo);

		if (zOrder)
		{
			zOrder.SetPivot(playerActor.GetSortPivot());
		}

		Transform tr = null;
		int i = (int)set;

		ItemSet curSet = equipSets[i];

		// Replacing a weapon removes the old action, destroys its hand object and tells the UI the
		// old item is unequipped; the spell branch below does the same.
		if (item.GetEquipType() == EquipableItem.EquipType.Weapon)
		{
			if (curSet.weaponAction)
			{
				playerActor.RemoveAction(curSet.weaponAction);
			}

			if (curSet.weaponRoot)
			{
				Destroy(curSet.weaponRoot);
			}

			if (curSet.weaponItem)
			{
				UIManager.Instance.OnItemEquip(set, curSet.weaponItem, false, false);
			}

			curSet.weaponAction = actorAction;
			curSet.weaponItem = item;
			curSet.weaponRoot = newGo;

			tr = weaponHand.transform;
		}

		if (item.GetEquipType() == EquipableItem.EquipType.Spell)
		{
			if (curSet.magicAction)
			{
				playerActor.RemoveAction(curSet.magicAction);
			}

			if (curSet.magicRoot)
			{
				Destroy(curSet.magicRoot);
			}

			if (curSet.magicItem)
			{
				UIManager.Instance.OnItemEquip(set, curSet.magicItem, false, false);
			}

			curSet.magicAction = actorAction;
			curSet.magicItem = item;
			curSet.magicRoot = newGo;

			tr = magicHand.transform;
		}

		// Parented keeping world position, then local rotation, position and scale are overwritten
		// with the prefab's values, so the object sits at the hand's origin.
		newGo.transform.SetParent(tr, true);
		newGo.transform.localRotation = item.GetItemHandPrefab().transform.rotation;
		newGo.transform.localPosition = Vector3.zero;
		newGo.transform.localScale = item.GetItemHandPrefab().transform.localScale;

		// The action is added even for an inactive set; those sets are hidden by deactivating
		// their hand objects.
		playerActor.AddAction(actorAction);

		// Update UI and stuff
		UIManager.Instance.OnItemEquip(set, item, true ,save);

		// Equipping into an inactive set hides the new object until ChangeEquipSet shows it, and
		// only the active set updates the weapon and spell UI.
		if (currentSet != set)
		{
			newGo.SetActive(false);
		}

		if (currentSet == set)
		{
			SetWeaponAndSpellUI(curSet, currentSet);
		}
	}

	public void SetHealthAndManaPercent(float playerHealthPercent, float playerManaPercent)
	{
		playerActor.GetHealth().SetHealthPercent(playerHealthPercent);
		playerActor.SetManaPercent(playerManaPercent);
	}
	
	void SetWeaponAndSpellUI(ItemSet itemSet, EquipSet currentSet)
	{
		UIManager.Instance.SetWeapon(itemSet.weaponItem, currentSet);
		UIManager.Instance.SetSpell(itemSet.magicItem, currentSet);
	}

	public void RefillHealthPotions()
	{
		// Only levels that give start items refill potions.
		if (LevelManager.Instance.GetLevelInfo().GiveStartItems())
		{
			// Adds a full stack; SetQuickSlotItem then assigns the potion only if it is not
			// already in the quick slots.
			playerInventory.AddItem(new Item.Stack(healthPotion, healthPotion.GetStackSize()), false);
			AssignHealthPotion();
		}
	}

	public void AssignHealthPotion()
	{
		SetQuickSlotItem(healthPotion, true, false);
	}

	public void AddAllItems()
	{
		// Adds a full stack of every item in the database.
		Item[] allItems = ItemDatabase.Instance.GetAllItems();

		for (int i = 0; i < allItems.Length; i++)
		{
			Item.Stack stack = new Item.Stack(allItems[i], allItems[i].GetStackSize());
			playerInventory.AddItem(stack, false);
		}
	}

	public void EnableNoclip(bool val)
	{
		// Noclip turns off the obstacle and health colliders and quadruples base speed; turning it
		// off restores the speed stored here.
		GetPlayerActor().EnableObstacleCollider(!val);
		GetPlayerActor().GetHealth().EnableHealthCollider(!val);

		if (val)
		{
			oldBaseSpeed = playerActor.GetBaseMoveSpeed();
			playerActor.SetBaseMoveSpeed(oldBaseSpeed * 4f);
		}
		else
		{
			playerActor.SetBaseMoveSpeed(oldBaseSpeed);
		}
	}

	public void RemoveAllItems()
	{
		// Removes a full stack of every item in the database from the inventory.
		Item[] allItems = ItemDatabase.Instance.GetAllItems();

		for (int i = 0; i < allItems.Length; i++)
		{
			Item.Stack stack = new Item.Stack(allItems[i], allItems[i].GetStackSize());
			playerInventory.RemoveItem(stack);
		}
	}

	public void UnEquipAllItems()
	{
	}
}

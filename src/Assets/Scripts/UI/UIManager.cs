/*
 * Holds the HUD widgets and exposes setters that other game code calls to push player bars,
 * experience, level name, boss bar, equipped items, quick slots and debug text into them. Apart
 * from those references it keeps only the pause flag and whether the boss bar is on. Update
 * toggles pause on the Pause button: PauseGame freezes Time.timeScale and opens the pause menu,
 * inventory and attribute screen, and ResumeGame undoes each step. SetPlayer binds the player bars
 * to the player's Health and actor and shows the game-over screen once that Health reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The HUD of a level: player bars, exp, level name, boss bar, equipped items, quick slots,
/// debug line, game over and the pause menu. Each level brings its own.
/// </summary>
public class UIManager : MonoBehaviour
{
    private const float QUICK_ITEM_FLASH_TIME = 0.15f;
    private const float LEVEL_TEXT_FADE_TIME = 1f;
    private const float LEVEL_TEXT_STAY_TIME = 2f;

    /// <summary>
    /// Assigned in Awake with no check, so the last UIManager to awake replaces any earlier one,
    /// and nothing here clears it.
    /// </summary>
    public static UIManager Instance { get; private set; }

    [Header("Player")]
    [SerializeField] private UIHealthBar playerHealthBar;
    [SerializeField] private UIManaBar playerManaBar;
    [SerializeField] private Text expText;
    [SerializeField] private UIGameOverScreen gameOverScreen;

    [Header("Level and boss")]
    [SerializeField] private Text levelText;
    [SerializeField] private UIHealthBar bossBar;
    [SerializeField] private Text bossNameText;
    [SerializeField] private BossDefeatedUI bossDefeatedUI;

    [Header("Items")]
    [SerializeField] private Image weaponImage;
    [SerializeField] private Image spellImage;
    [SerializeField] private Text equipSetText;
    [SerializeField] private Image prevQuickItemImage;
    [SerializeField] private Text prevQuickItemText;
    [SerializeField] private Image curQuickItemImage;
    [SerializeField] private Text curQuickItemText;
    [SerializeField] private Image nextQuickItemImage;
    [SerializeField] private Text nextQuickItemText;
    [SerializeField] private Image quickItemFlashImage;

    [Header("Windows")]
    [SerializeField] private UIInventory uiInventory;
    [SerializeField] private UIGamePauseMenu pauseMenu;
    [SerializeField] private UIAttributeScreen attributeScreen;
    [SerializeField] private GameObject controlsScreen;
    [SerializeField] private TooltipWindow tooltipWindow;
    [SerializeField] private Text debugText;

    /// <summary>
    /// True after either SetBossBar overload that shows the bar; SetBossBar(Actor) with null sets
    /// it false, and SetBossBar(float) leaves it unchanged.
    /// </summary>
    private bool bossBarSet;

    public bool GameIsPaused { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    private void Update()
    {
        // Update still runs while timeScale is 0, so the same button also unpauses.
        if (Input.GetButtonDown("Pause"))
        {
            if (GameIsPaused)
            {
                ResumeGame();
            }
            else
            {
                PauseGame();
            }
        }
    }

    private void PauseGame()
    {
        GameIsPaused = true;
        // At timeScale 0, FixedUpdate stops and Time.deltaTime is 0, so anything driven by scaled
        // time halts while Update keeps polling input.
        Time.timeScale = 0f;
        pauseMenu.Show();
        uiInventory.Show();
        attributeScreen.Show();
    }

    public void ResumeGame()
    {
        GameIsPaused = false;
        // Sets exactly 1, not whatever timeScale was before PauseGame.
        Time.timeScale = 1f;
        // PauseGame never opens the controls screen, but resuming closes it in case it was shown
        // while paused.
        ShowControls(false);
        pauseMenu.Hide();
        uiInventory.Hide();
        attributeScreen.Hide();
    }

    public void ShowControls(bool show)
    {
        controlsScreen.SetActive(show);
    }

    public void SetPlayer(PlayerActor player)
    {
        Health health = player.GetPlayerActor().GetHealth();
        playerHealthBar.SetHealth(health);
        playerManaBar.SetActor(player.GetPlayerActor());
        // Each call adds another listener, so calling SetPlayer twice with the same Health adds it
        // twice; the handler only activates an object, so the result is the same.
        health.onZeroHealth.AddListener(OnPlayerZeroHealth);
        UpdatePlayerHud();
    }

    private void OnPlayerZeroHealth(Health health, float delta, Actor source)
    {
        // The event's arguments are ignored, and nothing in this class deactivates the screen
        // again.
        gameOverScreen.gameObject.SetActive(true);
    }

    public void UpdatePlayerHud()
    {
        playerHealthBar.UpdateHud();
        playerManaBar.UpdateHud();
    }

    public void SetExpText(int exp, int hurdle)
    {
        // For example, exp 250 and hurdle 1000 show "250 / 1000".
        expText.text = exp + " / " + hurdle;
    }

    public void SetLevelText(string levelName, bool display)
    {
        levelText.text = levelName;
        // With display false the text changes, but no fade starts, so its alpha stays as it was.
        if (display)
        {
            // Each call starts a new coroutine and none is stopped, so two quick calls fade the
            // same Text at once.
            StartCoroutine(HelpUtil.FadeAlphaInOut(levelText, 0f, 1f, LEVEL_TEXT_FADE_TIME, 0f, LEVEL_TEXT_STAY_TIME, true));
        }
    }

    public void SetBossBar(Actor actor)
    {
        // Unity's object-to-bool conversion makes this false for null or a destroyed actor, and
        // that hides the bar.
        bossBarSet = actor;
        bossBar.gameObject.SetActive(bossBarSet);
        if (actor)
        {
            bossBar.SetHealth(actor.GetHealth());
            bossBar.UpdateHud();
            bossNameText.text = actor.GetActorInfo().GetActorName();
        }
    }

    /// <summary>
    /// For a boss without an Actor: the name and fill are given directly instead of coming from a
    /// Health.
    /// </summary>
    public void SetBossBar(string bossName, float percent)
    {
        bossBarSet = true;
        bossBar.gameObject.SetActive(true);
        bossNameText.text = bossName;
        bossBar.SetPercent(percent);
    }

    public void SetBossBar(float percent)
    {
        // Only moves the fill; it neither shows the bar nor sets bossBarSet.
        bossBar.SetPercent(percent);
    }

    public bool IsBossBarSet()
    {
        return bossBarSet;
    }

    public void BossDefeated()
    {
        bossDefeatedUI.FadeInOut();
    }

    public void SetWeapon(Item item, PlayerActor.EquipSet set)
    {
        SetItemImage(weaponImage, item);
        // The enum value is shown 1-based, so set 0 shows "1"; SetSpell writes the same Text, so
        // the last call wins.
        equipSetText.text = ((int)set + 1).ToString();
    }

    public void SetSpell(Item item, PlayerActor.EquipSet set)
    {
        SetItemImage(spellImage, item);
        equipSetText.text = ((int)set + 1).ToString();
    }

    public void SetPrevQuickItem(Item.Stack stack)
    {
        SetQuickItem(prevQuickItemImage, prevQuickItemText, stack);
    }

    public void SetCurQuickItem(Item.Stack stack)
    {
        SetQuickItem(curQuickItemImage, curQuickItemText, stack);
    }

    public void SetNextQuickItem(Item.Stack stack)
    {
        SetQuickItem(nextQuickItemImage, nextQuickItemText, stack);
    }

    private void SetQuickItem(Image image, Text countText, Item.Stack stack)
    {
        SetItemImage(image, stack != null ? stack.item : null);
        // A null stack disables the icon and leaves the count empty.
        countText.text = stack != null ? stack.Num.ToString() : string.Empty;
    }

    private void SetItemImage(Image image, Item item)
    {
        image.sprite = item ? item.GetItemIconSprite() : null;
        // A null or destroyed item clears the sprite and hides the Image, so no empty frame shows.
        image.enabled = item;
    }

    public void StartQuickItemFlash()
    {
        StartCoroutine(HelpUtil.FadeAlphaInOut(quickItemFlashImage, 0f, 1f, QUICK_ITEM_FLASH_TIME, 0f, 0f, true));
    }

    public UIManaBar GetPlayerManaBar()
    {
        return playerManaBar;
    }

    /// <summary>
    /// The set, item and equipped arguments are unused; only the inventory view is refreshed, and
    /// the game is saved when save is true.
    /// </summary>
    public void OnItemEquip(PlayerActor.EquipSet set, Item item, bool equipped, bool save)
    {
        uiInventory.Refresh();
        if (save)
        {
            SaveGameManager.Instance.SaveCurrentSlot(false);
        }
    }

    public UIInventory GetUIInventory()
    {
        return uiInventory;
    }

    public TooltipWindow GetTooltipWindow()
    {
        return tooltipWindow;
    }

    public void SendDebugString(string debugString)
    {
        // Replaces the previous debug string; it does not append.
        debugText.text = debugString;
    }
}

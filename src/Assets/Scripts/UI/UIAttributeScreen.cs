/*
 * Attribute screen where unspent points are spent on power, swiftness, resistance and willpower,
 * with each spend written straight to the save and the player. Init stores a save and an optional
 * player, and Reset copies the save's attributes and unspent points into working fields and texts.
 * Each increase button goes through IncreaseAttribute, which spends one point and calls
 * ApplyChanges. ApplyChanges writes the attributes back, pushes them to the player, saves the slot
 * and refreshes the HUD. Health and mana texts come from the live player when one is set,
 * otherwise from base values in playerActorInfo scaled by the attributes.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static UnityEngine.EventSystems.EventTrigger;

public class UIAttributeScreen : MonoBehaviour, IUIWindow
{
    [SerializeField] private Text characterNameText;
    [SerializeField] private Text manaTextValue;
    [SerializeField] private Text healthTextValue;
    [SerializeField] private Text unspendPointsText;

    [SerializeField] private Button increasePowerButton;
    [SerializeField] private Button decreasePowerButton;
    [SerializeField] private Text powerPointsText;

    [SerializeField] private Button increaseSwiftnessButton;
    [SerializeField] private Button decreaseSwiftnessButton;
    [SerializeField] private Text swiftnessPointsText;

    [SerializeField] private Button increaseResistanceButton;
    [SerializeField] private Button decreaseResistanceButton;
    [SerializeField] private Text resistancePointsText;

    [SerializeField] private Button increaseWillpowerButton;
    [SerializeField] private Button decreaseWillpowerButton;
    [SerializeField] private Text willpowerPointsText;

    [SerializeField] private ActorInfo playerActorInfo;
    [SerializeField] private Text lvlText;

    /// <summary>
    /// The save being edited; Reset reads from it and ApplyChanges writes back to it.
    /// </summary>
    private SaveGame saveGame;
    /// <summary>
    /// Each attribute's value as Reset found it, passed by reference together with the working
    /// value.
    /// </summary>
    private int startPower;
    private int startSwiftness;
    private int startResistance;
    private int startWillpower;
    private int power;
    private int swiftness;
    private int resistance;
    private int willpower;
    /// <summary>
    /// Working count of points left, copied into the save only in ApplyChanges.
    /// </summary>
    private int unspendPoints;

    private PlayerActor playerActor;
    /// <summary>
    /// The attribute object taken from the save; ApplyChanges changes it in place and then sets it
    /// back on the save.
    /// </summary>
    private ActorAttributes attributes;

    /// <summary>
    /// Uses the level's player when a LevelManager exists; without one, the screen works only from
    /// the save and base values.
    /// </summary>
    private void OnEnable()
    {
        PlayerActor playerActor = null;
        if(LevelManager.Instance)
        {
            playerActor = LevelManager.Instance.GetPlayer();
        }
        Init(SaveGameManager.Instance.GetCurrentLoadedSaveGame(), playerActor);
    }

    public void Init(SaveGame saveGame, PlayerActor player)
    {
        // Activating here runs OnEnable first, which calls Init with the current save. The
        // assignments below then replace that with the arguments actually passed in.
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        playerActor = player;
        this.saveGame = saveGame;
        Reset();
        SetLvlText();
    }

    private void SetLvlText()
    {
        // The displayed level is unspent points plus the attributes' level; for example, 2 unspent
        // points at level 5 shows "Lvl: 7".
        lvlText.text = "Lvl: " + (saveGame.playerUnspendAtrributePoints + attributes.GetLevel());
    }

    /// <summary>
    /// Discards all working values and reloads everything from the save, including the name and
    /// stat texts.
    /// </summary>
    private void Reset()
    {
        attributes = saveGame.GetPlayerAttributes();
        power = attributes.GetPower();
        swiftness = attributes.GetSwiftness();
        resistance = attributes.GetResistance();
        willpower = attributes.GetWillpower();

        startPower = power;
        startSwiftness = swiftness;
        startResistance = resistance;
        startWillpower = willpower;

        powerPointsText.text = power.ToString();
        swiftnessPointsText.text = swiftness.ToString();
        resistancePointsText.text = resistance.ToString();
        willpowerPointsText.text = willpower.ToString();
        unspendPoints = saveGame.playerUnspendAtrributePoints;
        unspendPointsText.text = unspendPoints.ToString();
        ApplyHealthText();
        ApplyManaText();

        SetName(saveGame.characterName);
    }

    /// <summary>
    /// The order matters: attributes and points go into the save first, then to the player, then
    /// the slot is saved and the HUD refreshed, so each step reads the new values.
    /// </summary>
    public void ApplyChanges()
    {
        attributes.SetPower(power);
        attributes.SetSwiftness(swiftness);
        attributes.SetResistance(resistance);
        attributes.SetWillpower(willpower);
        saveGame.playerUnspendAtrributePoints = unspendPoints;
        saveGame.SetPlayerAttributes(attributes);

        ApplyChangesToPlayer();
        SaveGameManager.Instance.SaveCurrentSlot(false);
        if(UIManager.Instance)
        {
            UIManager.Instance.UpdatePlayerHud();
        }
    }

    private void ApplyChangesToPlayer()
    {
        if (playerActor)
        {
            playerActor.SetAttributes(attributes);
        }
    }

    /// <summary>
    /// Listeners are added once in Start rather than in OnEnable, so reopening the screen does not
    /// add duplicates.
    /// </summary>
    void Start()
    {
        increasePowerButton.onClick.AddListener(IncreasePower);
        increaseSwiftnessButton.onClick.AddListener(IncreaseSwiftness);
        increaseResistanceButton.onClick.AddListener(IncreaseResistance);
        increaseWillpowerButton.onClick.AddListener(IncreaseWillpower);
    }

    private void IncreasePower()
    {
        IncreaseAttribute(ref power, ref startPower, powerPointsText);
    }

    private void IncreaseSwiftness()
    {
        IncreaseAttribute(ref swiftness, ref startSwiftness, swiftnessPointsText);
    }
    private void IncreaseResistance()
    {
        IncreaseAttribute(ref resistance, ref startResistance, resistancePointsText);
        // Resistance changes the health multiplier, so the health text is redrawn at once;
        // willpower does the same for mana below.
        ApplyHealthText();
    }
    private void IncreaseWillpower()
    {
        IncreaseAttribute(ref willpower, ref startWillpower, willpowerPointsText);
        ApplyManaText();
    }

    private int GetCurHealth()
    {
        float res = 0;
        if (playerActor)
        {
            res = playerActor.GetPlayerActor().GetHealth().CurrentHealth;
        }
        else
        {
            // Without a player, this uses the same formula as the maximum, so the text shows full
            // health.
            res = playerActorInfo.GetBaseHealth() * attributes.GetHealthIncrease();
        }

        // Adding 0.9 and then truncating pushes most fractions up: 99.2 shows as 100, while 99.05
        // shows as 99.
        return (int)(res + 0.9f);
    }
    private int GetMaxHealth()
    {
        float res = 0;
        if (playerActor)
        {
            res = playerActor.GetPlayerActor().GetHealth().GetMaxHealth();
        }
        else
        {
            res = playerActorInfo.GetBaseHealth() * attributes.GetHealthIncrease();
        }
        // Mathf.RoundToInt rounds halves to the even number, so 100.5 gives 100 and 101.5 gives
        // 102.
        return Mathf.RoundToInt(res);
    }
    private int GetCurMana()
    {       
        float res = 0; 
        if (playerActor)
        {
            res = playerActor.GetPlayerActor().GetCurMana();
        }
        else
        {
            res = playerActorInfo.GetBaseMana() * attributes.GetManaIncrease();
        }
        return Mathf.RoundToInt(res);
    }
    private int GetMaxMana()
    {
        float res = 0;
        if (playerActor)
        {
            res = playerActor.GetPlayerActor().GetMaxMana();
        }
        else
        {
            res = playerActorInfo.GetBaseMana() * attributes.GetManaIncrease();
        }
        return Mathf.RoundToInt(res);
    }

    private void ApplyHealthText()
    {
        healthTextValue.text = GetCurHealth() + "/" + GetMaxHealth();
    }

    private void ApplyManaText()
    {
        manaTextValue.text = GetCurMana() + "/" + GetMaxMana();
    }

    /// <summary>
    /// Redrawn every frame so that damage, healing or mana use on the live player show while the
    /// screen is open.
    /// </summary>
    private void Update()
    {
        ApplyManaText();
        ApplyHealthText();
    }

    private void IncreaseAttribute(ref int attribute, ref int startValue, Text displayText)
    {
        // With no points left the click does nothing. Otherwise one point moves into the attribute
        // and the change is saved immediately, so there is no pending state to cancel.
        if (unspendPoints > 0)
        {
            attribute++;
            unspendPoints--;
            unspendPointsText.text = unspendPoints.ToString();
            displayText.text = attribute.ToString();
            ApplyChanges();
        }
    }

    /// <summary>
    /// Shows the window without changing its text, and does nothing when no UIManager exists.
    /// </summary>
    public void ShowTooltip()
    {
        if(UIManager.Instance)
        {
            TooltipWindow window = UIManager.Instance.GetTooltipWindow();
            window.Show();
        }
    }

    public void HideTooltip()
    {
        if (UIManager.Instance)
        {
            TooltipWindow window = UIManager.Instance.GetTooltipWindow();
            window.Hide();
        }
    }

    public bool HasPointsLeft()
    {
        
        // Character creation requires this to be false before it lets the player finish.
        return !(unspendPoints == 0);
    }

    private void ApplyPointsLeftText()
    {
        unspendPointsText.text = saveGame.playerUnspendAtrributePoints.ToString();
    }

    /// <summary>
    /// Character creation reads the spent attributes from this save after calling ApplyChanges.
    /// </summary>
    public SaveGame GetSaveGame()
    {
        return saveGame;
    }

    public void SetName(string characterName)
    {
        characterNameText.text = characterName;
    }

    public bool IsVisible()
    {
        return gameObject.activeSelf;
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Toggle()
    {
        gameObject.SetActive(!gameObject.activeSelf);
    }
}

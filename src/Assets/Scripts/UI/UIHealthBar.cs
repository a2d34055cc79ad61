/*
 * Drives a Slider from a Health component and updates it whenever that Health reports a change.
 * SetHealth moves the subscription from the old Health to the new one. Awake caches the slider and
 * then subscribes to any Health assigned in the inspector. SetHidden shows or hides the bar
 * through alpha alone and keeps its colors.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(UnityEngine.UI.Slider))]
public class UIHealthBar : MonoBehaviour
{
    Slider slider;
    /// <summary>
    /// SetHealth is the only place the listener is added or removed, so this field and the
    /// subscription change together.
    /// </summary>
    [SerializeField] Health health;
    [SerializeField] private Image foreground;
    [SerializeField] private Image background;

    public void SetHidden(bool hidden)
    {
        if (hidden)
        {
            Color c = foreground.color;
            c.a = 0f;
            foreground.color = c;
            c = background.color;
            c.a = 0f;
            background.color = c;
        }
        else
        {
            Color c = foreground.color;
            c.a = 1f;
            foreground.color = c;
            c = background.color;
            c.a = 1f;
            background.color = c;
        }
    }

    public void SetHealth(Health newHealth)
    {
        // Unsubscribing first stops a reused bar from still tracking its previous Health.
        if (health)
        {
            health.onHealthChanged.RemoveListener(OnHealthChanged);
        }
        // A null argument leaves the old reference in the field, no longer subscribed.
        if(newHealth)
        {
            health = newHealth;
            health.onHealthChanged.AddListener(OnHealthChanged);
        }
    }

    private void Awake()
    {
        slider = GetComponent<Slider>();
        if (health) 
        {
            // Removes and then re-adds on the same Health, leaving exactly one listener.
            SetHealth(health);
        }  
    }

    private void OnHealthChanged(Health health, float delta, Projectile projectile, Actor who)
    {
        UpdateHud();
    }

    public void UpdateHud()
    {
        // The percent goes straight into slider.value, so the slider's range must match the scale
        // GetPercent uses.
        SetPercent(health.GetPercent());
    }

    public void SetPercent(float percent)
    {
        slider.value = percent;
    }

    public bool IsSet()
    {
        // Unity's object-to-bool conversion also treats a destroyed Health as not set.
        return health;
    }
}

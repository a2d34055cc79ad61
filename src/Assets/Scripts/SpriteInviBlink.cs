using UnityEngine;

/// <summary>
/// Blinks the spriterenderer in case this instance has invinciality
/// </summary>
public class SpriteInviBlink : MonoBehaviour {

	/// <summary>
	/// Seconds per color toggle, so a full blink cycle lasts 0.05 s.
	/// </summary>
	private const float BLINK_TIMER = 0.025f;

	/// <summary>
	/// Sprite image observed for blinking effect.
	/// </summary>
	[SerializeField]
	private SpriteRenderer spriteRenderer;

	/// <summary>
	/// Reference to health to observe damage taken causing invi.
	/// </summary>
	[SerializeField]
	private Health health;

	/// <summary>
	/// The color the object should blink with.
	/// </summary>
	[SerializeField]
	private Color blinkColor;

    /// <summary>
    /// Whether this Health provider has invincibility.
    /// </summary>
    private bool isInvi;
	
	/// <summary>
	/// Cache of default sprite image color.
	/// </summary>
	private Color defaultColor;

    /// <summary>
    /// The on/off activity switch
    /// </summary>
    private bool tick;

	/// <summary>
	/// The cd to next state change
	/// </summary>
	private float blinkCd = -1;

	void Start () {
		if (!health) {
			health = GetComponent<Health>();
		}
		if (!spriteRenderer) {
			spriteRenderer = GetComponent<SpriteRenderer>();
		}

		this.isInvi = health.IsInvincible;
		this.defaultColor = spriteRenderer.color;
		health.onHealthChanged.AddListener (OnHealthChanged);
		health.onZeroHealth.AddListener (OnZeroHealth);
	}

	void OnDestroy() {
		// Restores the default color if destroyed mid-blink; the listeners are cleared by
		// Health.OnDestroy.
		this.EndInviAnim ();
	}
	
	private void OnHealthChanged(Health health, float delta, Projectile projectile, Actor source) {
		// ChangeHealth sets the invincibility timer before notifying, so a damaging hit is already
		// seen as invincible here.
		if (health.IsInvincible && !this.isInvi) {
			this.isInvi = true;
			this.blinkCd = SpriteInviBlink.BLINK_TIMER;
		}
	}
	
	private void OnZeroHealth(Health health, float delta, Actor source) {
		this.EndInviAnim();
	}

    private void EndInviAnim() {
		this.isInvi = false;
		this.spriteRenderer.color = defaultColor;
		this.blinkCd = -1;
	}

	private void OnBlinkUpdate() {
		if (this.blinkCd >= 0) {

			this.blinkCd -= Time.deltaTime;

			if (this.blinkCd < 0) {
				if (tick) {
					this.spriteRenderer.color = this.defaultColor;
				} else {
					this.spriteRenderer.color = this.blinkColor;
				}
				this.blinkCd = SpriteInviBlink.BLINK_TIMER;
				this.tick = !this.tick;
			}
		}
		// Ends as soon as invincibility wears off, restoring the default color whatever the phase;
		// tick is not reset, so the next blink may start with either color.
		if (!this.health.IsInvincible) {
			this.EndInviAnim();
		}
	}

	void Update () {
		if (this.isInvi) {
			OnBlinkUpdate();
		}
	}
	
}

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// scriptable object/instance within hierarchy. Creates a indicator of suffered or healed damage of Players/Actors
/// Individual instances, but with same information per call
/// What we use to visualize this information is UI objects
/// Actually a Canvas prefab which holds the information about pos, health etc. 
/// </summary>
public class DamageText : MonoBehaviour {

	/// <summary>
	/// Static pool shared by all instances; each instance enqueues itself in OnDisable.
	/// </summary>
	private static Queue<DamageText> pool = new Queue<DamageText>();

	/// <summary>
	/// The text component.
	/// </summary>
	[SerializeField]
	private Text text;

	/// <summary>
	/// The max time this instance should be alive as visible effect.
	/// </summary>
	[SerializeField]
	private float lifeTime = 0.5f;

	/// <summary>
	/// The cur time this damage instance was alive.
	/// </summary>
	private float curLifeTime;

	/// <summary>
	/// The offset above the source.
	/// </summary>
	[SerializeField]
	private float offset = 0.5f;

	/// <summary>
	/// The speed in which offset is reached.
	/// </summary>
	[SerializeField]
	private float speed = 0.5f;

	/// <summary>
	/// alpha color value
	/// </summary>
	private Color color;

	/// <summary>
	/// Creates the DamageText instance.
	/// </summary>
	/// <param name="pos">Position.</param>
	/// <param name="number">Number.</param>
	public static void Create(Vector3 pos, float number) {
		DamageText instance = null;

		// Just so we know that even damage larger than -1 but smaller than 0
		// will produce at least one point of damage text
		number = Mathf.Sign(number) * Mathf.Ceil(Mathf.Abs(number));
		// in case we already have a damage text available, we will re-use it last minute and use it again
		if (pool.Count > 0) {
			instance = pool.Dequeue();
		}

		// otherwise it is gonna be another instance of a damage text with given input
		if (!instance) {
			GameObject textObject = Instantiate(LevelManager.Instance.GetDamageTextPrefab().gameObject);
			instance = textObject.GetComponent<DamageText>();
		}

		// how should it look like? if damage -> red --- if healing -> green --- everything else (0/eq) -> white
		if (number < 0) {
			// Only the magnitude is shown; the sign is expressed by the color.
			number = -number;
			instance.color = Color.red;
		} else if (number > 0) {
			instance.color = Color.green;
		} else {
			instance.color = Color.white;
		}

		//the damage text instance must be reactivated
		instance.gameObject.SetActive(true);

		instance.text.text = ((int)number).ToString();
		instance.gameObject.transform.position = pos + new Vector3(0, instance.offset, 0);
	}

	/// <summary>
	/// On this DamageText instance being enabled, the coroutine which handles the lifetime of this instance is started.
	/// </summary>
	void OnEnable() {
		// Unity calls Start only once, so it is called here again to reset the lifetime on every
		// reuse.
		this.Start();
	}

	/// <summary>
	/// Puts this DamageText instance back into object pool (it is not destroyed, not too unfrequently!), 
	/// because a damage text instance was disabled.
	/// </summary>
	void OnDisable() {
		DamageText.pool.Enqueue(this);
	}

    #region Use this for initialization 
    // which is Start in this case...

    void Start() {
		this.curLifeTime = this.lifeTime;
	}
	
	// Update is called once per frame
	void Update () {
		this.curLifeTime -= Time.deltaTime;

		// the remaining lifetime percentage is used as opacity, so the text fades out
		float percent = this.curLifeTime / this.lifeTime;
		// Example: lifeTime 0.5 with 0.25 left gives alpha 0.5. On the last frame the value may
		// dip below zero.
		this.color.a = percent;
		this.text.color = this.color;

		// movement up increasing with deltaTime amount the damage text sticker
		this.gameObject.transform.position += new Vector3(0, this.speed * Time.deltaTime, 0);
		if (this.curLifeTime <= 0) {
			this.gameObject.SetActive(false);
		}
	}
#endregion
}

/*
 * Pulses the alpha of a single target between minAlpha and maxAlpha with a squared sine while
 * keeping its RGB. The target is the sprite if set, else the image, else the text. Start reads the
 * color once, and Update rewrites it every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlphaAnimation : MonoBehaviour
{
	[SerializeField]
	private SpriteRenderer sprite;
	[SerializeField]
	private Image image;
	[SerializeField]
	private Text text;
	[Range(0,1), SerializeField()]
	private float maxAlpha = 1f;
	[SerializeField]
	private bool randomize;
	[Range(0,1), SerializeField()]
	private float minAlpha;
	[SerializeField]
	private float speed = 1f;

	private float curTime;
	private float offset;
	private Color curColor;

	void OnEnable()
	{
		curTime = 0;
	}

	void Start()
	{
		if (randomize)
		{
			offset = Random.value*Mathf.PI*2;
		}

		if (sprite)
		{
			curColor = sprite.color;
		}
		else
		if (image)
		{
			curColor = image.color;
		}
		else
		if (text)
		{
			curColor = text.color;
		}



		Apply();
	}

	private void Apply()
	{
		// Squaring gives a 0..1 wave with two peaks per 2π/speed; e.g. speed 1, offset 0, curTime
		// π/2 gives 1, so alpha equals maxAlpha.
		float sinVal = Mathf.Sin(curTime*speed + offset);
		sinVal = Mathf.Clamp(sinVal*sinVal, 0f, 1f);
		
		curColor.a = (1f - sinVal)*minAlpha + sinVal*maxAlpha;
		if (sprite)
		{
			sprite.color = curColor;
		}
		else
		if (image)
		{
			image.color = curColor;
		}
		else
		if (text)
		{
			text.color = curColor;
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		Apply();
		curTime += Time.deltaTime;
		// Subtracting one full sine period keeps curTime small without shifting the phase.
		if (curTime >= Mathf.PI*2/speed)
		{
			curTime -= Mathf.PI*2/speed;
		}
	}
}

/*
 * Oscillates the object's x and y scale between MinScale and MaxScale on a sine with a random
 * start phase, leaving z unchanged.
 */
using UnityEngine;

public class ScaleAnimation : MonoBehaviour
{
	public Vector2 MinScale;
	public Vector2 MaxScale;
	public float speed;

	private float offset;
	private float curTime;

	// Use this for initialization
	void Start()
	{
		offset = Random.value*Mathf.PI*2;
	}
	
	// Update is called once per frame
	void Update()
	{
		curTime += Time.deltaTime;
		if (curTime >= Mathf.PI*2/speed)
		{
			curTime -= Mathf.PI*2/speed;
		}
		float sinVal = Mathf.Sin(curTime*speed + offset );
		// Maps the sine from -1..1 to 0..1 so it can blend the two scales.
		sinVal = sinVal*.5f + .5f;

		Vector2 scale = (1f - sinVal)*MinScale + sinVal*MaxScale;
		gameObject.transform.localScale = new Vector3(scale.x, scale.y, gameObject.transform.localScale.z);
	}
}

/*
 * Fires the animator's OnEnable trigger each time the object is enabled. The first enable is
 * skipped when playOnFirst is false.
 */
using UnityEngine;

public class OnEnableAnimation : MonoBehaviour
{
	[SerializeField]
	private Animator animator;
	[SerializeField]
	private float animationTime;
	[SerializeField]
	private float randTime;
	[SerializeField]
	private bool loop;
	[SerializeField]
	private bool playOnFirst = true;

	private bool firstEnabled = true;

	public void SetAnimationTime( float time )
	{
		animationTime = time;
	}

	void OnEnable()
	{
		if (firstEnabled)
		{
			if (playOnFirst)
			{
				Play();
			}
			firstEnabled = false;
		}
		else
		{
			Play();
		}
	}

	void Play()
	{
		if (animator)
		{
			animator.SetBool("Loop", loop);
			// Speed is the inverse of a randomized duration; e.g. animationTime .5, randTime .5
			// and a roll of .5 give 1/.75 ≈ 1.33.
			animator.SetFloat("Speed", 1/(animationTime + Random.value*randTime));
			animator.SetTrigger("OnEnable");
		}
	}
}

/*
 * Plays the optional enter sound when the pointer moves onto this UI object and the optional click
 * sound when it is pressed there.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SoundOnEnter : MonoBehaviour, IPointerDownHandler, IEventSystemHandler, IPointerEnterHandler
{
	[SerializeField]
	private AudioSource enterAudio;
	[SerializeField]
	private AudioSource clickAudio;

	// Mouse/Menu SOUND handling
	public void OnPointerDown(PointerEventData eventData)
	{
		if (this.clickAudio)
		{
			this.clickAudio.Play();
		}
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		if (this.enterAudio)
		{
			this.enterAudio.Play();
		}
	}
}

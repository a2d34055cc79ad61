using System.Collections;
using UnityEngine;

/// <summary>
/// Plays specific sound effect
/// </summary>
public class SoundManager : MonoBehaviour{

	[SerializeField]
	private AudioSource currentBackgroundMusic;
	[SerializeField]
	private MySound hiddenPassageSound;

	// Has to be between 0 and 1 (nothing and full effect)
	[SerializeField]
	[Range(0f, 1f)]
	private float sfxVolume = 1f;
	[SerializeField]
	[Range(0f, 1f)]
	private float musicVolume = 1f;
	// Both master and music 
	[Range(0f, 1f)]
	[SerializeField]
	private float masterVolume = 1f;

	/// <summary>
	/// Is singleton so when object is destroyed maintains the singleton environment
	/// Destroys GameObject so old sound manager is not used
	/// </summary>
	public static SoundManager Instance {
		get; private set; 
	}
	void Awake () {
		if (Instance) {
			Destroy(gameObject);
			return;
		}
		// Set as singleton
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void FadeSound(MySound sound, float time, bool fadeIn){
		StartCoroutine(_FadeSound(sound, time, fadeIn));
	}
	public void PlayHiddenPassageFound(Vector3 pos){
		hiddenPassageSound.gameObject.transform.position = pos;
		hiddenPassageSound.Play();
	}

	IEnumerator _FadeSound(MySound sound, float time, bool fadeIn){
		AudioSource audioSource = sound.GetAudioSource ();
		float fadeOut = 0;
		if (fadeIn)
			fadeOut = 1;

		float curTime = time;
		while (curTime > 0) {
			curTime -= Time.deltaTime;
			// Get inversed t depending on if were in or out!!
			float t = Mathf.Abs (fadeOut - curTime / time);
			if(!audioSource){ // If object had music and got destroyed :(
				yield break;
			}

			audioSource.volume = GetVolume(sound) * t;

			if (curTime <= 0 && !fadeIn) {
				audioSource.volume = 0;
			}
			yield return new WaitForEndOfFrame ();
		}
	}

	/// <summary>
	/// Gets volume based on volume type and master volume (+ specific sound volume) and music volume
	/// </summary>
	/// <returns>The volume.</returns>
	float GetVolume(MySound sound){
		if (sound.GetSoundType () == MySound.Type.Ambient) {
			return sound.GetVolume () * masterVolume * musicVolume;
		} else if (sound.GetSoundType () == MySound.Type.Sfx) {
			return sound.GetVolume () * masterVolume * sfxVolume;
		} else {
			Debug.LogError ("MySound " + sound.gameObject.name + " has no valid MySound.Type");
			return 0;
		}
	}

	public void PlaySound(MySound sound){
		AudioSource mySource = sound.GetAudioSource ();
		if (sound.RandomizePitch) {
			mySource.pitch = sound.GetRandomPitch (); // Random pitch
		} else {
			mySource.pitch = sound.GetDefaultPitch (); //Must specify a pitch
		}
		mySource.volume = GetVolume(sound);
		mySource.PlayDelayed (sound.GetDelay());
	}
	public void StopSound(MySound mySound){
		AudioSource audioSource = mySound.GetAudioSource ();
		audioSource.Stop ();
	}
}

/*
 * Activates the boss-defeated overlay and runs three concurrent fade coroutines for the
 * background, the text background and the text. Each uses its own timing values and the same end
 * alpha of 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class BossDefeatedUI : MonoBehaviour {

	private const float FADE_IN_OUT_TIME = 1;

	[SerializeField]
	private Image background;
	[SerializeField]
	private Image textBackground;
	[SerializeField]
	private Text text;

	public void FadeInOut() {
		this.gameObject.SetActive(true);
		float endAlpha = 0;
		StartCoroutine(HelpUtil.FadeAlphaInOut(background, endAlpha, 0.2f, 0.5f, 0, 4, true));
		StartCoroutine(HelpUtil.FadeAlphaInOut(textBackground, endAlpha, 0.5f, 1, 1.5f, 2, true));
		StartCoroutine(HelpUtil.FadeAlphaInOut(text, endAlpha, 1, 1, 1.5f, 2, true));
	}

}

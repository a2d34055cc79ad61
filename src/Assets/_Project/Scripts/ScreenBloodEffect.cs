/*
 * Pulses a blood overlay while the player's health is below half. The health listener rescales
 * health within that band to 0..1 and derives a peak alpha; FadeImage, started once per display,
 * swings the alpha each frame between a floor and that peak until health reaches half or the image
 * is gone.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ScreenBloodEffect : MonoBehaviour
{
    private const float ALPHA_SPEED = 5.0f;
    private const float DISPLAY_PERCENT = 0.50f;
    private const float ON_ZERO_HEALTH_ALPHA = 0.15f;
    private const float MAX_HEALTH_ALPHA = 0.50f;
    [SerializeField]
    private Image image;
    private float curAlpha;
    private bool showImage;
    private float percent;

    private void Start()
    {
        this.image.enabled = false;
        LevelManager.Instance.GetPlayer().GetPlayerActor().GetHealth().onHealthChanged.AddListener(this.OnHealthChanged);
    }

    private void OnHealthChanged(Health health, float delta, Projectile projectile, Actor source)
    {
        float percent = health.GetPercent();
        if (percent >= DISPLAY_PERCENT)
        {
            this.showImage = false;
            this.image.enabled = false;
        }
        else
        {
            if (!this.image.enabled)
            {
                this.image.enabled = true;
            }
            this.percent = percent / DISPLAY_PERCENT;
            // Peak alpha runs from 0.5 at zero health to 0.15 at half health: 25% health gives
            // percent 0.5 and alpha 0.325.
            this.curAlpha = (1f - this.percent) * 0.50f + this.percent * 0.15f;
            if (!this.showImage)
            {
                this.showImage = true;
                StartCoroutine(this.FadeImage());
            }
        }
    }

    private void SetAlpha(float alpha, Image image)
    {
        Color color = image.color;
        color.a = alpha;
        image.color = color;
    }

    private IEnumerator FadeImage()
    {
        float time = 0f;
        while (this.showImage)
        {
            if (!this.image)
            {
                yield break;
            }
            time += Time.deltaTime * ALPHA_SPEED;
            // t swings between 0 and 1; at percent 0.5 the floor is 0.225, so alpha pulses between
            // 0.225 and 0.325.
            float t = Mathf.Sin(time) * DISPLAY_PERCENT + DISPLAY_PERCENT;
            float min = (1f - this.percent) * 0.45f;
            float tmpCurAlpha = t * (this.curAlpha - min) + min;
            this.SetAlpha(tmpCurAlpha, this.image);
            yield return new WaitForEndOfFrame();
        }
    }

}

/*
 * Slider that shows the actor's mana percent, updated every frame and immediately when the actor
 * is set. With no actor it keeps its last value. Flash fades the flash image in and out over
 * FLASH_TIME.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(UnityEngine.UI.Slider))]
public class UIManaBar : MonoBehaviour
{
    private const float FLASH_TIME = 0.15f;

    Slider slider;
    [SerializeField] private Actor actor;
    [SerializeField] private Image flashImage;

    private void Awake()
    {
        slider = GetComponent<Slider>();
    }

    public void SetActor(Actor newActor)
    {
        actor = newActor;
        UpdateHud();
    }

    public void UpdateHud()
    {
        if (actor)
        {
            slider.value = actor.GetManaPercent();
        }
    }

    private void Update()
    {
        UpdateHud();
    }

    public void Flash()
    {
        StartCoroutine(HelpUtil.FadeAlphaInOut(flashImage, 0f, 1f, FLASH_TIME, 0f, 0f, true));
    }
}

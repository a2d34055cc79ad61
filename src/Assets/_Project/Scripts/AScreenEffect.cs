/*
 * Base for one camera post-process step: subclasses render src into dest, QueueId sets their
 * order, ScreenEffectDisabled skips them.
 */
using UnityEngine;

public abstract class AScreenEffect : MonoBehaviour
{
	[Tooltip("The imporance of the AScreenEffect. Used to order them.")]
	public int QueueId;
	public bool ScreenEffectDisabled;
	[Tooltip("The Material that is used to apply the AScreenEffect.")]
	public Material ScreenEffectMaterial;

	public abstract void OnScreenEffect(RenderTexture src, RenderTexture dest);
}

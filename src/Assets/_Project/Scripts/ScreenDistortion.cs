/*
 * Registers itself with the target camera on its first Update, then blits each frame through
 * ScreenEffectMaterial.
 */
using UnityEngine;

public class ScreenDistortion : AScreenEffect
{
	public ScreenEffectedCam target;
	private bool added;
	private void Start()
	{
	}

	private void Update()
	{
		if (!added)
		{
			target.AddScreenEffect(this);
			added = true;
		}
	}

	// Rendering
	public override void OnScreenEffect(RenderTexture src, RenderTexture dest)
	{
		Graphics.Blit(src, dest, ScreenEffectMaterial);
	}
}

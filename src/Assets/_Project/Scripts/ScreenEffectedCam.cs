/*
 * Collects screen effects, ignoring duplicates and keeping them sorted by ascending QueueId, and
 * runs the enabled ones in OnRenderImage by ping-ponging between the source and destination
 * textures.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class ScreenEffectedCam : MonoBehaviour
{
	private Camera affectedCamera;
	private List<AScreenEffect> screenEffects = new List<AScreenEffect>();

	// Getters
	public Camera AffectedCamera
	{
		get
		{
			return this.affectedCamera;
		}
	}


	public void AddScreenEffect(AScreenEffect screenEffect)
	{
		if (!this.screenEffects.Contains(screenEffect))
		{
			this.screenEffects.Add(screenEffect);
			this.Sort();
		}
	}

	public void RemoveScreenEffect(AScreenEffect screenEffect)
	{
		if (this.screenEffects.Contains(screenEffect))
		{
			this.screenEffects.Remove(screenEffect);
		}
	}

	public bool HasScreenEffect(AScreenEffect screenEffect)
	{
		return this.screenEffects.Contains(screenEffect);
	}

	public void Sort()
	{
		this.screenEffects.Sort((AScreenEffect x, AScreenEffect y) => x.QueueId - y.QueueId);
	}

	private void Start()
	{
		this.affectedCamera = gameObject.GetComponent<Camera>();
	}

	// Rendering & coupling
	private void OnRenderImage(RenderTexture src, RenderTexture dest)
	{
		// usingSrc marks where the latest result sits: effects alternate src to dest and dest to
		// src, so an even count, zero included, ends in src and is copied to dest; two effects run
		// src to dest, dest to src, then Blit src to dest.
		bool usingSrc = false;
		for (int i = 0; i < this.screenEffects.Count; i++)
		{
			if (!this.screenEffects[i].ScreenEffectDisabled)
			{
				if (usingSrc)
				{
					this.screenEffects[i].OnScreenEffect(dest, src);
				}
				else
				{
					this.screenEffects[i].OnScreenEffect(src, dest);
				}
				usingSrc = !usingSrc;
			}
		}
		if (!usingSrc)
		{
			Graphics.Blit(src, dest);
		}
	}
}

/*
 * Drives a second camera that renders into a screen-sized RenderTexture, which the effect material
 * receives as _MultTex when the target camera's image is blitted through it. Update recreates that
 * texture when the screen size changes, keeps this camera's orthographic size equal to the
 * target's, and steps any background color blend set by SetBackgroundColor. Creating the texture
 * also registers the effect, and OnDisable unregisters it and frees the texture.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class ScreenLighting : AScreenEffect
{
    [SerializeField]
    private ScreenEffectedCam effectTarget;
    private RenderTexture lightRenderTarget;
    private Camera myCamera;
    private float colorBlendTime, curColorBlendTime;
    private Color targetColor, startColor;

    private void Awake()
    {
        this.myCamera = GetComponent<Camera>();
    }

    private void OnDisable()
    {
        if (this.effectTarget)
        {
            this.effectTarget.RemoveScreenEffect(this);
        }
        this.DestroyLightTarget();
    }

    // Cam, manage RenderTexture
    private void Update()
    {
        if (this.curColorBlendTime > 0f)
        {
            this.curColorBlendTime -= Time.deltaTime;
            // t runs from 0 to 1 over the blend: with time 2, after 0.5 s t is 0.25; the final
            // step snaps to the exact target color.
            float t = 1f - this.curColorBlendTime / this.colorBlendTime;
            this.myCamera.backgroundColor = Color.Lerp(this.startColor, this.targetColor, t);
            if (this.curColorBlendTime <= 0f)
            {
                this.myCamera.backgroundColor = this.targetColor;
            }
        }
        if (this.effectTarget)
        {
            if (this.lightRenderTarget == null || Screen.width != this.lightRenderTarget.width || Screen.height != this.lightRenderTarget.height)
            {
                this.CreateRenderTarget();
            }
            if (this.effectTarget.AffectedCamera.orthographicSize != this.myCamera.orthographicSize)
            {
                this.myCamera.orthographicSize = this.effectTarget.AffectedCamera.orthographicSize;
            }
        }
    }

    public void SetBackgroundColor(Color color, float time)
    {
        this.colorBlendTime = time;
        this.curColorBlendTime = time;
        this.targetColor = color;
        this.startColor = this.myCamera.backgroundColor;
    }

    // Destroy
    private void DestroyLightTarget()
    {
        this.myCamera.targetTexture = null;
        if (this.lightRenderTarget)
        {
            Destroy(this.lightRenderTarget);
        }
    }

    // RenderTexture stuff lightRendering
    private void CreateRenderTarget()
    {
        // The old texture is released first, so each resize leaves only one texture alive.
        this.DestroyLightTarget();
        this.lightRenderTarget = new RenderTexture(Screen.width, Screen.height, 0);
        this.myCamera.targetTexture = this.lightRenderTarget;
        this.ScreenEffectMaterial.SetTexture("_MultTex", this.lightRenderTarget);
        // One depth lower makes this camera render before the target camera, so the lighting
        // texture is filled when the target's image is processed.
        this.myCamera.depth = this.effectTarget.AffectedCamera.depth - 1f;
        if (!this.effectTarget.HasScreenEffect(this))
        {
            this.effectTarget.AddScreenEffect(this);
        }
    }

    public override void OnScreenEffect(RenderTexture src, RenderTexture dest)
    {
        if (this.effectTarget && this.ScreenEffectMaterial)
        {
            Graphics.Blit(src, dest, this.ScreenEffectMaterial);
        }
    }
}

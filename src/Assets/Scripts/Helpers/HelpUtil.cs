using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Static vector, fade coroutine and hierarchy helpers; Vector3 conversions drop z or set it to 0.
/// </summary>
public static class HelpUtil
{
    // convert Vector3 to Vector2
    public static Vector2 ToVec2(Vector3 vec3)
    {
        return new Vector2(vec3.x, vec3.y);
    }

    // convert Vector2 to Vector3
    public static Vector3 ToVec3(this Vector2 vec2)
    {
        return new Vector3(vec2.x, vec2.y, 0);
    }

    // Returns the Left vector perpendicular to the given Vector2
    // vec2 and return are not necessarily normalized
    // https://answers.unity.com/questions/65793/rotate-vector-by-90-degrees.html
    // "Perp rotates a point 90 degrees ccw around the origin"
    public static Vector2 LeftPerpendicular(this Vector2 vec2)
    {
        // Example: (1, 0) becomes (0, 1).
        return new Vector2(-vec2.y, vec2.x);
    }


    // Returns the Right vector perpendicular to the given Vector2
    // vec2 and return are not necessarily normalized
    // https://answers.unity.com/questions/65793/rotate-vector-by-90-degrees.html
    // Rotates a point 90 degrees cw around the origin
    public static Vector2 RightPerpendicular(this Vector2 vec2)
    {
        // Example: (1, 0) becomes (0, -1).
        return new Vector2(vec2.y, -vec2.x);
    }

    // Called via StartCoroutine 
    // Fades In
    public static System.Collections.IEnumerator FadeAlphaIn(Graphic graphic, float minAlpha, float maxAlpha, float fadeInTime)
    {
        // Enables the graphic first, so a disabled graphic becomes visible as the fade starts.
        graphic.enabled = true;


        float totalFadeInTime = fadeInTime;

        Color color = graphic.color;
        float t = 0;

        color.a = minAlpha;
        graphic.color = color;
        // With fadeInTime zero or below the loop never runs and alpha stays at minAlpha; the clamp
        // keeps the last frame from passing maxAlpha. Example: fadeInTime 1 with 0.3 left gives t
        // 0.7.
        while (fadeInTime > 0)
        {
            fadeInTime -= Time.deltaTime;
            t = Mathf.Clamp(1f - (fadeInTime / totalFadeInTime), 0f, 1f);

            color.a = (1f - t) * minAlpha + t * maxAlpha;

            graphic.color = color;

            yield return new WaitForEndOfFrame();
        }
    }

    // Called via StartCoroutine 
    // Fades In and Out
    public static System.Collections.IEnumerator FadeAlphaInOut(Graphic graphic, float minAlpha, float maxAlpha, float fadeInTime, float delay = 0f, float stayDuration = 0f, bool enableDisable = false)
    {
        // Without enableDisable the graphic must already be enabled; otherwise the whole fade is
        // skipped with a warning.
        if (!enableDisable && !graphic.enabled)
        {
            Debug.LogWarning("Cant fade Graphic that is not enabled! " + graphic.gameObject.name);
            yield break;
        }

        if (enableDisable)
        {
            graphic.enabled = true;
        }

        float totalFadeInTime = fadeInTime;

        Color color = graphic.color;
        float t = 0;

        color.a = minAlpha;
        graphic.color = color;

        // Alpha is held at minAlpha while the delay runs.
        yield return new WaitForSeconds(delay);

        while (fadeInTime > 0)
        {
            fadeInTime -= Time.deltaTime;
            t = (1f - (fadeInTime / totalFadeInTime));

            color.a = (1f - t) * minAlpha + t * maxAlpha;

            graphic.color = color;

            yield return new WaitForEndOfFrame();
        }
        // Resets the countdown for the fade-out and snaps alpha to maxAlpha, since t is unclamped
        // here and the last frame can pass 1.
        fadeInTime = totalFadeInTime;

        t = 0;

        color.a = maxAlpha;
        graphic.color = color;


        yield return new WaitForSeconds(stayDuration);
        // Fade-out mirrors the fade-in over the same duration, from maxAlpha down to minAlpha.
        while (fadeInTime > 0)
        {
            fadeInTime -= Time.deltaTime;
            t = (1f - (fadeInTime / totalFadeInTime));

            color.a = (1f - t) * maxAlpha + t * minAlpha;

            graphic.color = color;

            yield return new WaitForEndOfFrame();
        }


        // Ends exactly at minAlpha; the graphic is disabled only when enableDisable is set.
        color.a = minAlpha;
        graphic.color = color;
        if (enableDisable)
        {
            graphic.enabled = false;
        }

    }

    // Returns all components in obj and its children
    public static List<T> GetAllComponents<T>(GameObject gameObject) where T : Component
    {
        // Depth-first, pre-order: the object's own component, then each child subtree in sibling
        // order. Only the first T on each GameObject is collected.
        List<T> list = new List<T>();
        GetAllComponents<T>(gameObject, list);
        return list;
    }

    private static void GetAllComponents<T>(GameObject obj, List<T> list) where T : Component
    {
        T component = obj.GetComponent<T>();
        if (component)
        {
            list.Add(component);
        }

        for (int i = 0; i < obj.transform.childCount; ++i)
        {
            GetAllComponents<T>(obj.transform.GetChild(i).gameObject, list);
        }
    }

    // Returns the first component Type T in its children recursive
    // NULL if no monobehaviour of type T is found
    public static T GetComponentRecursive<T>(GameObject gameObject) where T : MonoBehaviour
    {
        // The object itself is checked before its children; the result is the first match in
        // depth-first order, not the shallowest one.
        T monoBehaviour = gameObject.GetComponent<T>();

        if (monoBehaviour)
        {
            return monoBehaviour;
        }

        for (int i = 0; i < gameObject.transform.childCount; ++i)
        {
            T child = GetComponentRecursive<T>(gameObject.transform.GetChild(i).gameObject);
            if (child)
            {
                return child;
            }
        }

        return null;
    }



    // Computes the length and normalizes a vector
    public static void ComputeVectorInfo(Vector3 vec, out float length, out Vector2 normalized)
    {
        // z is ignored, so length is the xy length.
        ComputeVectorInfo(new Vector2(vec.x, vec.y), out length, out normalized);
    }

    // Computes the length and normalizes a vector
    // If the vector is (0,0), the length is 0 and the normalized also zero
    public static void ComputeVectorInfo(Vector2 vec, out float length, out Vector2 normalized)
    {
        float vecLengthSq = vec.x * vec.x + vec.y * vec.y;

        // The exact zero test avoids dividing by zero; very small nonzero vectors are still
        // normalized.
        if (vecLengthSq == 0)
        {
            length = 0f;
            normalized = Vector2.zero;
        }
        else
        {
            length = Mathf.Sqrt(vecLengthSq);
            // Example: (3, 4) gives length 5 and normalized (0.6, 0.8).
            normalized = vec / length;
        }
    }

    // https://stackoverflow.com/questions/52181598/displaying-a-material-ignore-the-camera-unity
    public static void DrawScreenFilledQuad(Material material)
    {
        // Binds the material's first pass; the GL calls below draw with whatever pass is active.
        material.SetPass(0);

        GL.PushMatrix();
        // LoadOrtho maps 0..1 onto the whole viewport, so this quad covers the screen.
        GL.LoadOrtho();
        GL.Begin(GL.QUADS);

        //Bottom Left
        GL.TexCoord2(0, 0);
        GL.Vertex3(0, 0, -1f);
        // Top Left
        GL.TexCoord2(0, 1);
        GL.Vertex3(0, 1, -1f);
        // Top Right
        GL.TexCoord2(1, 1);
        GL.Vertex3(1, 1, -1f);
        //Bottom Right
        GL.TexCoord2(1, 0);
        GL.Vertex3(1, 0, -1f);

        GL.End();
        GL.PopMatrix();
    }

    // Tests if the point is in the cameras view
    public static bool IsPointInView(Camera cam, Vector2 pos)
    {
        // Uses orthographicSize as half the view height and scales it by aspect for half the
        // width; points on an edge count as outside. Example: size 5, aspect 16/9 gives a
        // half-width of about 8.89.
        Vector3 camPos = cam.transform.position;

        float cameraSize = cam.orthographicSize;
        float horzSize = cameraSize * cam.aspect;
        bool inViewArea = pos.x > camPos.x - horzSize && pos.x < camPos.x + horzSize &&
            pos.y > camPos.y - cameraSize && pos.y < camPos.y + cameraSize;

        return inViewArea;
    }


    // https://forum.unity.com/threads/rounding-a-number-to-the-nearest-quarter-float.72723/
    public static Vector2 RoundToNearestVector2f(Vector2 input, float division)
    {
        // Snaps each axis to multiples of 1/division, midpoints away from zero. Example: division
        // 4 turns (1.13, -0.38) into (1.25, -0.5).
        return new Vector2(
            (float)Math.Round(input.x * division, MidpointRounding.AwayFromZero) / division,
            (float)Math.Round(input.y * division, MidpointRounding.AwayFromZero) / division
        );
    }


    // Computes the Direction, given in rad from a given rotation
    public static Vector2 GetDirectionFromRotation(float rad)
    {
        // 0 rad gives (1, 0); the result is always unit length.
        return new Vector2(Mathf.Cos(rad), Mathf.Sin(rad));
    }

    // Computes a random Direction
    public static Vector2 GetRandomDirection()
    {
        // Uniform angle over 0..2π.
        float r = 2 * Mathf.PI * UnityEngine.Random.value;
        return GetDirectionFromRotation(r);
    }

    // Computes the Rotation, given in rad, from a given Vector2 Direction
    public static float GetRotationFromDirection(Vector3 direction)
    {
        // Inverse of GetDirectionFromRotation, in -π..π; z is ignored.
        return Mathf.Atan2(direction.y, direction.x);
    }

}

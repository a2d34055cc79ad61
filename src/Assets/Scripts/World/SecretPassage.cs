/*
 * Makes a destructible secret wall that fades away when its Health is hit and is recorded in the
 * save game. Start counts the secret toward the save's total once per save, removes the wall at
 * once if the save already marks it found, and otherwise listens for health changes. The first hit
 * disables the colliders, plays a discovery sound, counts the find once per save, and fades the
 * sprites out before destroying the root. Both save flags are keyed by the Health root, so each
 * placed secret is tracked apart.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SecretPassage : MonoBehaviour
{
    [SerializeField] private Health health;
    [SerializeField] private bool oncePerGame = true;
    private List<SpriteRenderer> sprites;
    private List<Collider2D> colliders;
    private bool triggered;

    private string GetString()
    {
        return SaveGameManager.CreateProgressString("Secret", health.GetRoot());
    }

    private string TotalSecretsCountedString()
    {            
        return SaveGameManager.CreateProgressString("TotalSecretsCounted", health.GetRoot());
    }

    void Start()
    {
        // Overrides the inspector value, so found secrets are always removed when the scene is
        // loaded again.
        oncePerGame = true;
        if(!health)
        {
            health = GetComponent<Health>();
        }
        //If it is the first time -> add to total secrets
        if (!SaveGameManager.Instance.HasFlag(TotalSecretsCountedString()))
        {
            SaveGameManager.Instance.GetCurrentLoadedSaveGame().totalSecrets++;
            SaveGameManager.Instance.SetFlag(TotalSecretsCountedString(), false);
            // Saves after half a second so the raised total is stored even if the player never
            // finds the secret.
            LevelManager.Instance.SaveIn(0.5f);
        }
        if (oncePerGame && SaveGameManager.Instance.HasFlag(GetString()))
        {
            Destroy(health.GetRoot());
            return;
        }
        if (health)
        {
            health.onHealthChanged.AddListener(OnHealthChanged);
        }
        sprites = HelpUtil.GetAllComponents<SpriteRenderer>(health.GetRoot());
        colliders = HelpUtil.GetAllComponents<Collider2D>(health.GetRoot());
    }

    /// <summary>
    /// Runs on every health change; triggered keeps the fade from restarting, while the rest
    /// repeats on later hits.
    /// </summary>
    private void OnHealthChanged(Health arg0, float arg1, Projectile projectile, Actor arg2)
    {
        if (!triggered)
        {
            StartCoroutine(FadeOut());
        }
        triggered = true;
        for (int i = 0; i < colliders.Count; i++)
        {
            colliders[i].enabled = false;
        }
        SoundManager.Instance.PlayHiddenPassageFound(gameObject.transform.position);

        // The flag lets foundSecrets rise only once per save.
        if (!SaveGameManager.Instance.HasFlag(GetString()))
        {
            SaveGameManager.Instance.GetCurrentLoadedSaveGame().foundSecrets++;
            SaveGameManager.Instance.SetFlag(GetString(), true);
        }
    }

    private IEnumerator FadeOut()
    {
        float totalTime = 1.0f;
        float time = totalTime;
        float t = 1.0f;
        while(time > 0.0f)
        {
            time -= Time.deltaTime;
            // Alpha falls linearly from 1 to 0 over one second, e.g. 0.25 s in gives 0.75.
            t = time / totalTime;
            for (int i = 0; i < sprites.Count; i++)
            {
                Color newColor = sprites[i].color;
                newColor.a = t;
                sprites[i].color = newColor;
            }          
            yield return new WaitForEndOfFrame();
        }
        // Waits one more second after the sprites are invisible, then destroys the whole root.
        yield return new WaitForSeconds(1f);                
        Destroy(health.GetRoot());
    }
}

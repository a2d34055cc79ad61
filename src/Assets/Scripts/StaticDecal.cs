/*
 * Gives a decal a random lifetime, scale and mirroring each time it is enabled, then fades its
 * sprite out over that lifetime and destroys the object. OnEnable sets curLifeTime and lifeTime to
 * the same value, and Update counts curLifeTime down and takes alpha from their ratio.
 */
using UnityEngine;

public class StaticDecal : MonoBehaviour
{
    [SerializeField] private float minLifeTime;
    [SerializeField] private float maxLifeTime;
    private float curLifeTime;
    private float lifeTime;
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private bool randomizeHorizontal = true;
    [SerializeField] private bool randomizeVertical = true;

    [SerializeField] private Vector3 minScale = new Vector3(1f, 1f, 1f);
    [SerializeField] private Vector3 maxScale = new Vector3(1.2f, 1.2f, 1.2f);



    private void OnEnable()
    {
        // This is a uniform pick in [minLifeTime, maxLifeTime]; for example, min 2, max 4 and
        // Random.value 0.25 give 2.5 seconds.
        curLifeTime = minLifeTime + Random.value * (maxLifeTime - minLifeTime);
        // Keeps the starting lifetime so Update can work out the fraction of life remaining.
        lifeTime = curLifeTime;
        float randomValue = Random.value;
        // One random value drives all three axes, so the scale stays proportional; with the
        // default bounds and a value of 0.5 it is (1.1, 1.1, 1.1).
        Vector3 randomScale = (1f - randomValue) * minScale + randomValue * maxScale;

        // Randomly flip
        if(randomizeHorizontal && Random.value < 0.5f)
        {
            // A negative scale mirrors the sprite on that axis, and each axis gets its own 50%
            // chance.
            randomScale.x = -randomScale.x;
        }
        if (randomizeVertical && Random.value < 0.5f)
        {
            randomScale.y = -randomScale.y;
        }

        gameObject.transform.localScale = randomScale;
    }

    // Update is called once per frame
    void Update()
    {
        curLifeTime -= Time.deltaTime;
        if(spriteRenderer)
        {
            // This is the remaining fraction of life: with lifeTime 2.5, alpha is 0.5 after 1.25
            // seconds and reaches 0 at the end.
            float alpha = curLifeTime / lifeTime;
            Color c = spriteRenderer.color;
            c.a = alpha;
            spriteRenderer.color = c;
        }
        if(curLifeTime < 0f)
        {
            // Runs on the first frame the counter falls below zero, after the sprite has faded
            // out.
            Destroy(gameObject);
        }
    }
}

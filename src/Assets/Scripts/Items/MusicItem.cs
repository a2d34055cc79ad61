/*
 * Usable item that toggles music. The first use spawns and plays the AudioSource prefab, and later
 * uses stop or resume that same instance. The item stays in the inventory.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "MusicItem", menuName = "Custom/Items/MusicItem", order = 1)]
public class MusicItem : Item
{

    [SerializeField]
    private AudioSource musicPrefab;

    /// <summary>
    /// Kept on the shared asset, so every use of this item toggles one instance. If that instance
    /// has been destroyed, the next use spawns a new one.
    /// </summary>
    private AudioSource instanceMusic;

    public override ItemType GetItemType()
    {
        return ItemType.Usable;
    }

    public override void OnUse(PlayerActor player)
    {
        if (instanceMusic)
        {
            if (instanceMusic.isPlaying)
            {
                instanceMusic.Stop();
            }
            else
            {
                instanceMusic.Play();
            }
        }
        else
        {
            GameObject instance = MonoBehaviour.Instantiate(this.musicPrefab.gameObject);
            this.instanceMusic = instance.GetComponent<AudioSource>();
            this.instanceMusic.Play();
        }
    }
}

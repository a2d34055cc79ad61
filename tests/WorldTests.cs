/*
 * Drives Level1 through the GameTest host with scripted input strings such as "press", "mouse" and
 * "wait N", plus Seconds and direct calls, then checks the resulting audio sources, grid path,
 * renderer colours and object states. Each test starts from Load("Level1") and looks objects up by
 * name, including "(Clone)" names of spawned objects, so renamed scene objects break these
 * lookups. Set calls on SoundManager chain because each returns the manager.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Sound, pathfinding and visual feedback in Level1.
public class WorldTests : GameTest
{
    [Fact]
    public void SoundsPlayThroughTheSoundManagerWithVolumeByTypeAndPitch()
    {
        Load("Level1");
        AudioSource wind = Find<AudioSource>("Wind");
        Assert.True(wind.isPlaying);
        // Wind is already playing right after load, at volume 0.5.
        Assert.Equal(0.5f, wind.volume, 3);

        SoundManager.Instance.Set("masterVolume", 0.8f).Set("sfxVolume", 0.5f).Set("musicVolume", 0.25f);
        PlayerActor.GetHealth().ChangeHealth(-5f, true);
        // The first hit must use Hit 2 and leave Hit 1 idle; the second hit then plays Hit 1.
        Assert.True(Find<AudioSource>("Hit 2").isPlaying);
        Assert.False(Find<AudioSource>("Hit 1").isPlaying);
        // 0.4 is master 0.8 times sfx 0.5.
        Assert.Equal(0.4f, Find<AudioSource>("Hit 2").volume, 3);
        PlayerActor.GetHealth().ChangeHealth(-5f, true);
        Assert.True(Find<AudioSource>("Hit 1").isPlaying);
        Find<MySound>("Wind").Play();
        // Replaying Wind after the new settings drops it from 0.5 to 0.1, with pitch left at 1.
        Assert.Equal(0.1f, wind.volume, 3);
        Assert.Equal(1f, wind.pitch);

        Find<RavenActor>("Raven").DoSound();
        // The crow's pitch is varied, so only the 0.8 to 1.2 range is checked.
        Assert.InRange(Find<AudioSource>("Crow").pitch, 0.8f, 1.2f);

        SoundManager.Instance.FadeSound(Find<MySound>("Wind"), 1f, true);
        Seconds(0.5f);
        // Half of a 1-second fade from 0.1 should leave about 0.05; the 0.03 to 0.07 range allows
        // for timing.
        Assert.InRange(wind.volume, 0.03f, 0.07f);

        Player.LevelUp(1);
        Assert.True(Find<AudioSource>("Level Up Sound").isPlaying);
        // Hovering and then clicking Resume after a pause must play both the Resume and ClickAudio
        // sources.
        Play("press Pause", "wait 1", "hover Resume", "click Resume");
        Assert.True(Find<AudioSource>("Resume").isPlaying);
        Assert.True(Find<AudioSource>("ClickAudio").isPlaying);
    }

    [Fact]
    public void TheGridBlocksStaticWallsAndHandsOnAPathFromStartToEnd()
    {
        Load("Level1");
        Grid grid = Find<Grid>("Grid");
        // (3, -3) lies in a static wall and is blocked, while (0, 0) is open.
        Assert.False(grid.GetNodeFromPos(new Vector2(3f, -3f)).IsWalkable);
        Assert.True(grid.GetNodeFromPos(new Vector2(0f, 0f)).IsWalkable);

        List<Node> path = null;
        // GetPath reports through the callback, so the test waits up to 60 single steps for it,
        // and the callback copies the nodes into a new list.
        grid.GetPath(new Vector3(3f, -5f, 0f), new Vector3(3f, -1f, 0f), nodes => path = new List<Node>(nodes));
        for (int i = 0; i < 60 && path == null; i++)
        {
            Play("wait 1");
        }
        Assert.NotNull(path);
        // The path includes both the start node and the end node.
        Assert.Same(grid.GetNodeFromPos(new Vector2(3f, -5f)), path[0]);
        Assert.Same(grid.GetNodeFromPos(new Vector2(3f, -1f)), path[path.Count - 1]);
        float length = 0f;
        for (int i = 1; i < path.Count; i++)
        {
            Assert.True(path[i].IsWalkable);
            Assert.InRange(Mathf.Abs(path[i].IdX - path[i - 1].IdX), 0, 1);
            Assert.InRange(Mathf.Abs(path[i].IdY - path[i - 1].IdY), 0, 1);
            // Each step moves at most one cell per axis, adding 1 for a straight step or √2 for a
            // diagonal one, so the expected total is about 10.485.
            length += new Vector2(path[i].IdX - path[i - 1].IdX, path[i].IdY - path[i - 1].IdY).magnitude;
        }
        // the shortest way round the wall's end: six diagonal steps and two straight ones
        Assert.Equal(6f * Mathf.Sqrt(2f) + 2f, length, 3);
    }

    [Fact]
    public void TheLookArrowAnimationsBlinkBloodAndDecalsShowAndFade()
    {
        Load("Level1");
        Play("mouse 1280 360", "wait 2");
        Transform arrow = Host.Find("Look Feedback(Clone)").transform;
        // After the mouse move and the waits, the arrow clone should sit 1.5 units right of the
        // player centre and point almost straight along +x.
        Assert.Equal(PlayerActor.GetCenter().x + 1.5f, arrow.position.x, 1);
        Assert.True(arrow.up.x > 0.95f);

        SpriteRenderer candle = Find<SpriteRenderer>("Candle");
        float alpha = candle.color.a;
        Play("wait 20");
        // After 20 waits the candle's alpha has changed, while its scale stays within 10 percent
        // of 1.
        Assert.NotEqual(alpha, candle.color.a);
        Assert.InRange(candle.transform.localScale.x, 0.9f, 1.1f);

        SpriteRenderer visual = PlayerActor.GetComponentInChildren<SpriteInviBlink>().GetComponent<SpriteRenderer>();
        PlayerActor.GetHealth().ChangeHealth(-5f, false);
        Play("wait 3");
        // The hit turns the player's sprite red within 3 waits, and it is back to white half a
        // second later.
        Assert.Equal(Color.red, visual.color);
        Seconds(0.5f);
        Assert.Equal(Color.white, visual.color);

        GameObject splatter = Host.Find("Blood Splatter(Clone)");
        SpriteRenderer decal = Find<SpriteRenderer>("Blood Decal(Clone)");
        Seconds(1f);
        // After one second the splatter is inactive and the decal has begun to fade; the next hit
        // shows a splatter again.
        Assert.False(splatter.activeSelf);
        Assert.True(decal.color.a < 1f);
        PlayerActor.GetHealth().ChangeHealth(-5f, true);
        Assert.True(Host.Find("Blood Splatter(Clone)").activeInHierarchy);
        Seconds(10f);
        // After 10 seconds Unity's bool conversion reports the decal as destroyed.
        Assert.False(decal);
    }

    [Fact]
    public void ShardsComeToRestThenTrailsCobwebsAndTheLevelUpAnimationAreSet()
    {
        Load("Level1");
        EquipFromInventory(Assets.fireball, 1);
        // Damaging the Pot with the player as source spawns moving shards, which after 3 seconds
        // must sit on layer None with their collider disabled.
        Find<Health>("Pot").ChangeHealth(-5f, true, null, PlayerActor);
        Play("wait 1");
        GameObject shard = Host.Find("Pot Shard(Clone)");
        Assert.True(shard.GetComponent<Rigidbody2D>().velocity.sqrMagnitude > 0f);
        Seconds(3f);
        Assert.Equal(GameAssets.None, shard.layer);
        Assert.False(shard.GetComponent<Collider2D>().enabled);

        MovePlayerTo(-4f, 1.5f);
        // With the fireball equipped, the cast's trail must use the "Effects" sorting layer, and
        // by then no Cobweb object remains.
        Play("mouse 640 720", "press SpellAttack", "wait 40");
        Assert.Equal("Effects", Find<TrailRenderer>("Fireball(Clone)").sortingLayerName);
        Assert.Null(Host.Find("Cobweb"));

        Player.LevelUp(1);
        // Levelling up sets the LevelUp animator's Speed to 1.
        Assert.Equal(1f, Find<Animator>("LevelUp").GetFloat("Speed"));
    }
}

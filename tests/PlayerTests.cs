/*
 * Checks the player's controls in Level1 by feeding axes, mouse positions and button presses
 * through Play, then reading the actor's position, look direction, velocity, mana and health.
 */
using UnityEngine;
using Xunit;

// The player in Level1: moving, aiming, attacking, dodging.
public class PlayerTests : GameTest
{
    [Fact]
    public void MoveXYMovesThePlayerAtItsSpeedAndTheMouseAims()
    {
        Load("Level1");
        float start = PlayerActor.GetPosition().x;
        // Aiming right and walking right for 60 waits covers about 3 units and turns the x scale
        // negative.
        Play("mouse 1280 360", "axis MoveX 1", "wait 60", "axis MoveX 0", "wait 1");
        Assert.InRange(PlayerActor.GetPosition().x - start, 2.8f, 3.2f);
        Assert.True(PlayerActor.GetLookDirection().x > 0.9f);
        Assert.True(PlayerActor.transform.localScale.x < 0f);

        start = PlayerActor.GetPosition().x;
        Play("axis MoveX -1", "wait 60", "axis MoveX 0", "wait 1");
        // Walking left while still aiming right covers only 2.1 to 2.4 units.
        Assert.InRange(start - PlayerActor.GetPosition().x, 2.1f, 2.4f);

        // Four Swiftness points at 2.5% each give +10%, so about 3.1 to 3.5 units.
        PlayerActor.SetAttributes(new ActorAttributes(0, 4, 0, 0));
        start = PlayerActor.GetPosition().x;
        Play("axis MoveX 1", "wait 60", "axis MoveX 0", "wait 1");
        Assert.InRange(PlayerActor.GetPosition().x - start, 3.1f, 3.5f);

        Play("joystick Gamepad");
        // The pad is noticed only after about 2 s. A LookX of -0.2 leaves the aim to the right,
        // while a full -1 turns it left.
        Seconds(2.1f);
        Play("axis LookX -0.2", "wait 2");
        Assert.True(PlayerActor.GetLookDirection().x > 0.9f);
        Play("axis LookX -1", "wait 2");
        Assert.True(PlayerActor.GetLookDirection().x < -0.9f);
        Play("joystick");
        Seconds(2.1f);
        Assert.False(JoystickManager.IsJoystickConnected);
    }

    [Fact]
    public void AChargedSwordHitDamagesTheDummyAndRestoresMana()
    {
        Load("Level1");
        EquipFromInventory(Assets.sword, 1);
        Actor dummy = Host.Find("Battle Dummy").GetComponent<Actor>();
        MovePlayerTo(0f, -8.6f);
        // Holding the attack for 70 waits charges it. The dummy's 50 health drops to 25 to 30, it
        // is knocked below y -10, and the mana hit effect shows.
        Play("mouse 640 0", "down WeaponAttack", "wait 70", "up WeaponAttack", "wait 30");
        Assert.InRange(dummy.GetHealth().CurrentHealth, 25f, 30f);
        Assert.True(Host.Find("DamageText(Clone)").activeSelf);
        Assert.NotNull(Host.Find("Blood Splatter(Clone)"));
        Assert.True(dummy.GetPosition().y < -10f);
        Assert.True(Host.Find("ManaHitEffect").activeSelf);

        Play("wait 60");
        dummy.GetHealth().ChangeHealth(-5f, false);
        Assert.Equal("5", TextOf("Number"));
    }

    [Fact]
    public void ASpellCostsManaAndTooLittleManaFlashesTheBar()
    {
        Load("Level1");
        EquipFromInventory(Assets.fireball, 1);
        Play("press SpellAttack", "wait 40");
        // A fireball costs 20 of 100 mana. With 10 left the cast fails, mana stays at 10 and the
        // bar flashes.
        Assert.Equal(80f, PlayerActor.GetCurMana(), 3);
        Assert.NotNull(Host.Find("Fireball(Clone)"));

        PlayerActor.ChangeMana(-70f, false);
        Play("press SpellAttack", "wait 2");
        Assert.Equal(10f, PlayerActor.GetCurMana(), 3);
        Assert.True(Find<UnityEngine.UI.Image>("ManaFlash").enabled);
    }

    [Fact]
    public void DodgePushesAlongTheMoveDirectionAndMakesInvincible()
    {
        Load("Level1");
        // Dodging while moving right pushes right, disables the health collider and stops normal
        // movement; 60 waits later the collider is back.
        Play("axis MoveX 1", "wait 2", "press Dodge", "wait 3");
        Assert.True(PlayerActor.GetRigidBody().velocity.x > 1f);
        Assert.False(PlayerActor.GetHealth().IsHealthColliderEnabled());
        Assert.False(PlayerActor.IsMoving());
        Play("axis MoveX 0", "wait 60");
        Assert.True(PlayerActor.GetHealth().IsHealthColliderEnabled());

        // Without move input the dodge goes against the aim, so aiming right pushes left.
        Play("mouse 1280 360", "wait 2", "press Dodge", "wait 3");
        Assert.True(PlayerActor.GetRigidBody().velocity.x < -1f);

        // still cooling down: no second dodge
        Play("mouse 0 360", "wait 40", "press Dodge", "wait 3");
        Assert.InRange(PlayerActor.GetRigidBody().velocity.x, -1f, 1f);
    }
}

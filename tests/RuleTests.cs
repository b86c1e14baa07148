/*
 * Reuses the JobTests helpers through using static, and each test starts from a Host restarted in
 * the constructor; one test restarts it again midway to check a second case from a fresh scene.
 */
using TMPro;
using UnityEngine;
using Xunit;
using static JobTests;

// The rules and branches that the jobs rest on, grouped by part.
public class RuleTests
{
    public RuleTests() { Host.Start(); }

    [Fact]
    public void DamageOutsideTheTypesHitsAtOnceAndTheShellStopsAtItsFactor()
    {
        Do("key Return");
        Character enemy = Get<Character>("Enemy");
        // Type 4 damage lands at once: 0.3 takes health to 0.7 with no damage bar.
        enemy.TakeDamage(0.3f, 4, 0.3f, Vector2.zero);
        Do("wait 0.02");
        Assert.Equal(0.7f, Width("EnemyHealth"), 4);
        Assert.Equal(0f, Width("EnemyDamage"));
        // Healing 0.5 leaves the enemy's shell at 0.74, the most it reaches.
        enemy.HealShell(0.5f);
        Do("wait 0.02");
        Assert.Equal(0.74f, Get<Animator>("EnemyShield").GetFloat("shield"), 4);
    }

    [Fact]
    public void RunnerTurnsAfterHoldingAndJumpsAwayFromTheWall()
    {
        // Holding left flips the model only after a while: not by 0.28 s, but by 0.32 s.
        Do("key Return", "touch Runner Ground", "move -1 0", "wait 0.28");
        Assert.Equal(1f, Host.Find("RunnerModel").transform.localScale.y);
        Do("wait 0.04");
        Assert.Equal(-1f, Host.Find("RunnerModel").transform.localScale.y);

        Host.Start();
        Do("key Return", "touch Runner Wall", "move 1 0", "wait 0.1");
        Assert.True(Get<Animator>("Runner").GetBool("walled"));
        Assert.Equal(0f, Get<Rigidbody2D>("Runner").velocity.x);
        // Against a wall the runner stands still, and a jump pushes it away at -20 along x.
        Do("jump");
        Assert.Equal(-20f, Get<Rigidbody2D>("Runner").velocity.x);
    }

    [Fact]
    public void WarriorJumpsOnlyAfterGroundTwiceWithAnAirRoll()
    {
        Do("key Return", "jump");
        Assert.Equal(Vector2.zero, Get<Rigidbody2D>("MoveBody").velocity);
        Do("touch Warrior Ground", "move -1 0", "jump");
        // Both axes clamped to the max force of 20, the sign kept, times the two jumps left.
        Assert.Equal(new Vector2(-40, 41), Get<Rigidbody2D>("MoveBody").velocity);
        Do("wait 0.02", "jump");
        // The next jump, in the air, makes an air roll on MoveBody, mirrored by a y scale of -1,
        // and spins RotateBody at 20.
        GameObject roll = Host.Find("AirRoll(Clone)");
        Assert.Same(Host.Find("MoveBody").transform, roll.transform.parent);
        Assert.Equal(-1f, roll.transform.localScale.y);
        Assert.Equal(20f, Get<Rigidbody2D>("RotateBody").angularVelocity);
        Do("wait 0.02", "jump", "wait 0.02");
        Assert.Equal(2, UnityEngine.Engine.objects.FindAll(o => o.name == "ShockWave(Clone)").Count);
    }

    [Fact]
    public void MenuLoadsTheArenaOnlyOnce()
    {
        Do("key Return");
        GameObject warrior = Host.Find("Warrior");
        // Return on a second title menu does not load the arena again: the Warrior stays the same
        // object.
        GameObject title = Scenes.Make("Title", null, 0, 0);
        Scenes.Add<Menu>(title, "text", Scenes.Add<TextMeshProUGUI>(title));
        Do("key Return");
        Assert.Same(warrior, Host.Find("Warrior"));
    }

    [Fact]
    public void SpaceWinsOverT()
    {
        // Both keys come in one command: Space's reset wins, and no pet appears.
        Do("key Return", "key Space T");
        Assert.Equal(Vector2.zero, Position("Warrior"));
        Assert.Null(Host.Find("Pet(Clone)"));
    }
}

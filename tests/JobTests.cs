/*
 * Drives the example scenes through the static Host and checks results by object name. The
 * constructor restarts the Host before each test, Do feeds typed commands to Host.Run, and Get,
 * Position, Angle and Width read named objects. The Host, the object list and
 * Application.quitRequested are static and shared, so the assembly attribute turns off parallel
 * runs, where one test's restart would wipe another's scene.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each job of ../shared/JOBS.md through the scenes of example/, driven by the host's typed commands.
public class JobTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every Fact starts from a freshly started Host
    /// and not from the previous test's scene.
    /// </summary>
    public JobTests() { Host.Start(); }

    /// <summary>
    /// Runs the commands one by one in the given order, so each sees the state the previous ones
    /// left.
    /// </summary>
    internal static void Do(params string[] commands)
    {
        foreach (string command in commands)
            Host.Run(command);
    }
    internal static T Get<T>(string name) => Host.Find(name).GetComponent<T>();
    internal static Vector2 Position(string name) => Host.Find(name).transform.position;
    /// <summary>
    /// Gives the local angle about z, not the world one; the tests expect values from 0 to 360.
    /// </summary>
    internal static float Angle(string name) => Host.Find(name).transform.localRotation.eulerAngles.z;
    internal static float Width(string name) => Host.Find(name).transform.localScale.x;

    [Fact]
    public void TitleMenu()
    {
        // After 1.58 s the title's alpha is 0.75, and MagicCircle has turned 15 * 1.58 = 23.7
        // degrees while SmallCircle2 has turned as far the other way.
        Do("wait 1.58");
        Assert.Equal(0.75f, Get<TMP_Text>("Title").color.a, 3);
        Assert.Equal(15 * 1.58f, Angle("MagicCircle"), 2);
        Assert.Equal(360 - 15 * 1.58f, Angle("SmallCircle2"), 2);
        Do("wait 3.14");
        Assert.Equal(0.25f, Get<TMP_Text>("Title").color.a, 3);
        // Escape only requests a quit; the scene stays at build index 0 until G loads index 1.
        Do("key Escape");
        Assert.True(Application.quitRequested);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Do("key G");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void DevKeys()
    {
        Do("key Return", "key T");
        GameObject pet = Host.Find("Pet(Clone)");
        Assert.Same(Host.Find("Warrior").transform, pet.transform.parent);
        Assert.NotNull(pet.GetComponent<PetBaseScript>());
        Do("key Space");
        Assert.Equal(Vector2.zero, Position("Warrior"));
        Assert.Equal(new Vector2(1, 1), (Vector2)pet.transform.position);
        Do("key Escape");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void WarriorTakesDamageAfterAPauseInHits()
    {
        Do("key Return", "wait 1");
        Character enemy = Get<Character>("Enemy");
        enemy.TakeDamage(600, 1, 600, Vector2.zero);
        Do("wait 0.06");
        enemy.TakeDamage(400, 1, 400, Vector2.zero);
        Do("wait 0.14");
        // 1000 damage, cutting resistance 0.9998, two shells: a factor of 0.75.
        Assert.Equal(1f, Width("EnemyHealth"));
        // The damage bar is pinned to the right edge: 0.5 - 0.15 / 2 = 0.425.
        Assert.Equal(0.15f, Width("EnemyDamage"), 4);
        Assert.Equal(0.425f, Host.Find("EnemyDamage").transform.localPosition.x, 4);
        // 0.3 s after the first hit the damage has moved into the health bar, which keeps its left
        // edge: -0.5 + 0.85 / 2 = -0.075.
        Do("wait 0.1");
        Assert.Equal(0.85f, Width("EnemyHealth"), 4);
        Assert.Equal(-0.075f, Host.Find("EnemyHealth").transform.localPosition.x, 4);
        Assert.Equal(0f, Width("EnemyDamage"));
        // A hit past the health left costs at most all the power, and the bars stay in place.
        float power = enemy.PowerLevel;
        // Type 4 hits at once, and 2 is more than the 0.85 left, so the health bar ends empty
        // rather than negative.
        enemy.TakeDamage(2, 4, 2, Vector2.zero);
        Assert.InRange(enemy.PowerLevel, 0, power);
        Do("wait 0.02");
        Assert.Equal(0f, Width("EnemyHealth"));
        Assert.Equal(0f, Width("EnemyDamage"));
    }

    [Fact]
    public void WarriorShellAndPower()
    {
        Do("key Return", "wait 2");
        Character warrior = Get<Character>("Warrior");
        Assert.True(warrior.PowerLevel > 800);
        // The "####" format rounds to a whole number with no leading zeros.
        Assert.Equal(warrior.PowerLevel.ToString("####"), Get<TMP_Text>("WarriorPower").text);
        Assert.Equal(0.99f, Get<Animator>("WarriorShield").GetFloat("shield"), 4);
        Assert.Equal(0.74f, Get<Animator>("EnemyShield").GetFloat("shield"), 4);
    }

    [Fact]
    public void WeaponHitOfItsOwnType()
    {
        Do("key Return");
        float warriorPower = Get<Character>("Warrior").PowerLevel, enemyPower = Get<Character>("Enemy").PowerLevel;
        Do("touch Sword EnemyBody", "touch Mace WarriorBody", "wait 0.02");
        // The sword cuts (resisted 0.9998, two shells: 0.75); the mace bludgeons (0.9996, four shells: 1).
        Assert.Equal((500 + warriorPower) * 0.0002f * 0.75f, Width("EnemyDamage"), 4);
        Assert.Equal((500 + enemyPower) * 0.0004f, Width("WarriorDamage"), 4);
        Do("wait 0.2");
        Assert.True(Width("EnemyHealth") < 1 && Width("WarriorHealth") < 1);
    }

    [Fact]
    public void WarriorReset()
    {
        // Two mace hits 0.2 s apart, then a reset: 0.02 s later the warrior has full health and no
        // pending damage, and a fresh hit still lands.
        Do("key Return", "touch Mace WarriorBody", "wait 0.2", "touch Mace WarriorBody", "wait 0.02", "reset Warrior");
        Do("wait 0.02");
        Assert.Equal(1f, Width("WarriorHealth"));
        Assert.Equal(0f, Width("WarriorDamage"));
        Do("touch Mace WarriorBody", "wait 0.2");
        Assert.True(Width("WarriorHealth") < 1);
    }

    [Fact]
    public void RunnerMovesAndJumps()
    {
        Do("key Return", "touch Runner Ground", "move 1 0", "wait 0.5");
        Rigidbody2D runner = Get<Rigidbody2D>("Runner");
        Animator animator = Get<Animator>("Runner");
        // Holding right for 0.5 s gives 9.6 along x, and forwardSpeed and both labels show a tenth
        // of it, 0.96.
        Assert.Equal(9.6f, runner.velocity.x, 3);
        Assert.True(animator.GetBool("running"));
        Assert.Equal(0.96f, animator.GetFloat("forwardSpeed"), 3);
        Assert.Equal("Global Speed: 0.96 m/s", Get<TMP_Text>("GlobalSpeed").text);
        Assert.Equal("Forward Speed: 0.96 m/s", Get<TMP_Text>("ForwardSpeed").text);
        Do("move 0 0", "wait 0.1");
        Assert.False(animator.GetBool("running"));
        Assert.True(runner.velocity.x < 9);
        Do("jump");
        Assert.Equal(20f, runner.velocity.y);
        Do("wait 0.02");
        Assert.True(animator.GetBool("inAir"));
        // Leaving the ground without a jump is being in the air too: no jump there.
        Do("touch Runner Ground", "part Runner Ground", "wait 0.02", "jump");
        Assert.True(animator.GetBool("inAir"));
        Assert.Equal(20f, runner.velocity.y);
    }

    [Fact]
    public void WarriorMovesAndJumps()
    {
        Do("key Return", "touch Warrior Ground", "wait 0.2");
        // Standing on the ground, Ballast2 has a drag of 50; moving lowers it below 1.
        Assert.Equal(50f, Get<Rigidbody2D>("Ballast2").drag);
        Do("move 1 0", "wait 0.1");
        Assert.Equal(Position("HeadTarget") + new Vector2(0.7f, 0), Position("Head"));
        // After 0.1 s of moving, the walk wheel's local angle is 330, a turn of 30 degrees
        // clockwise.
        Assert.Equal(330f, Angle("WalkWheel"), 3);
        Assert.True(Get<Rigidbody2D>("Ballast2").drag < 1);
        Assert.True(Get<Rigidbody2D>("MoveBody").velocity.x > 0 && Get<Rigidbody2D>("Plank").velocity.x > 0);
        Do("jump");
        Assert.Equal(new Vector2(10, 0), Position("JumpDust(Clone)"));
        Assert.Equal(Position("Warrior"), Position("ShockWave(Clone)"));
        Do("wait 0.02");
        Assert.Equal(0.6f, Get<CapsuleCollider2D>("Warrior").size.y, 4);
        // In the air the capsule is 0.6 tall, and Plank and Ballast1 stop simulating until the
        // ground is touched again.
        Assert.False(Get<Rigidbody2D>("Plank").simulated || Get<Rigidbody2D>("Ballast1").simulated);
        Do("touch Warrior Ground", "wait 0.1");
        Assert.True(Get<Rigidbody2D>("Plank").simulated && Get<Rigidbody2D>("Ballast1").simulated);
        Assert.True(Get<CapsuleCollider2D>("Warrior").size.y > 0.6f);
    }

    [Fact]
    public void FeetAndSteps()
    {
        Do("key Return", "wait 0.02");
        Assert.Equal(Position("FootLBack"), Position("FootL"));
        Do("touch LegL Ground");
        Assert.True(Get<Foot>("FootL").GetStickStatus);
        Do("touch Warrior Ground", "move 1 0", "wait 0.04");
        Assert.Equal(0f, Position("FootL").y);
        Assert.Equal(0f, Position("FootR").y);
        Do("wait 1.1");
        Assert.Equal(Position("FootLFront"), Position("FootL"));
        Do("jump", "wait 0.02");
        Assert.Equal(Position("FootRBack"), Position("FootR"));
        Do("touch FootL Ground");
        Assert.True(Get<AudioSource>("Ground").isPlaying);
        // At the world origin too.
        Do("key Space", "touch Warrior Ground", "wait 1.2");
        Assert.Equal(Position("FootLFront").x, Position("FootL").x, 4);
    }

    [Fact]
    public void Effects()
    {
        Do("key Return", "touch Warrior Ground", "jump", "wait 0.02");
        GameObject dust = Host.Find("JumpDust(Clone)");
        Assert.Equal("dust", dust.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).name);
        Assert.True(dust.GetComponent<AudioSource>().isPlaying);
        Assert.Equal(1f, dust.GetComponent<SpriteRenderer>().color.a);
        Assert.Equal(0f, Get<SpriteRenderer>("ShockWave(Clone)").color.a);
        // By 1.1 s the dust has faded out but still exists; within the next second it is gone.
        Do("wait 1.1");
        Assert.Equal(0f, dust.GetComponent<SpriteRenderer>().color.a);
        Assert.NotNull(Host.Find("JumpDust(Clone)"));
        Do("wait 1");
        Assert.Null(Host.Find("JumpDust(Clone)"));
    }

    [Fact]
    public void Followers()
    {
        Do("key Return", "touch Warrior Ground", "move 1 0", "wait 0.1");
        // Moving for 0.1 s turns MoveBody and Head to 270 and brings the camera to (10, 1); Space
        // sends the camera back to the origin.
        Assert.Equal(270f, Angle("MoveBody"), 3);
        Assert.Equal(270f, Angle("Head"), 3);
        Assert.Equal(new Vector2(10, 1), Position("Camera"));
        Do("key Space");
        Assert.Equal(Vector2.zero, Position("Camera"));
    }
}

// The game's two scenes, built in code as the scene files would hold them: objects, components and
// serialized values. Build index 0 is the menu, 1 the arena.
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

public static class Scenes
{
    /// <summary>
    /// 2 is Unity's built-in Ignore Raycast layer; 6 is the layer given to the ground.
    /// </summary>
    const int IgnoreRaycast = 2, GroundLayer = 6;

    /// <summary>
    /// Must run before Engine.LoadScene, which looks the index up and throws for one that is not
    /// registered; Host.Start keeps that order.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene(0, MenuScene);
        Engine.RegisterScene(1, ArenaScene);
    }

    /// <summary>
    /// The parent is set before localPosition, so x and y are relative to the parent, or world
    /// coordinates when parent is null.
    /// </summary>
    public static GameObject Make(string name, Transform parent, float x, float y, int layer = 0)
    {
        var made = new GameObject(name) { layer = layer };
        made.transform.parent = parent;
        made.transform.localPosition = new Vector3(x, y);
        return made;
    }

    // The component (the one already there, if any) with its serialized fields set by name.
    public static T Add<T>(GameObject target, params object[] fields) where T : Component
    {
        // Reusing an existing component lets a later call fill fields that could not be set at
        // creation, as the Foot, Character and charBaseBehaviour calls below do.
        T component = target.GetComponent<T>() ?? target.AddComponent<T>();
        // fields alternates name and value. An odd count throws at fields[i + 1], a name GetField
        // cannot find leaves it null, and a value of the wrong type makes SetValue throw.
        for (int i = 0; i < fields.Length; i += 2)
            typeof(T).GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, fields[i + 1]);
        return component;
    }

    static void MenuScene()
    {
        GameObject title = Make("Title", null, 0, 3);
        // The inner Add runs first, so Menu gets the title's own text component, already reading
        // "Press any key".
        Add<Menu>(title, "text", Add<TextMeshProUGUI>(title, "text", "Press any key"));
        GameObject circle = Make("MagicCircle", null, 0, 0);
        // Two small circles sit 2 units left and right of the big one, as its children.
        var small = new List<Transform> { Make("SmallCircle1", circle.transform, -2, 0).transform, Make("SmallCircle2", circle.transform, 2, 0).transform };
        Add<MagicCircle>(circle, "smallCircles", small);
    }

    static void ArenaScene()
    {
        GameObject ground = Make("Ground", null, 0, -1, GroundLayer);
        ground.tag = "Ground";
        // The ground is 80 wide and 2 tall, centred at y -1, so its top is at y 0 and it spans x
        // -40..40.
        Add<Collider2D>(ground, "size", new Vector2(80, 2));
        Add<AudioSource>(ground);
        Add<Ground1>(ground);
        GameObject wall = Make("Wall", null, -6, 4);
        wall.tag = "Wall";
        // The wall spans x -6.5..-5.5 and y -1..9, standing on the ground's top.
        Add<Collider2D>(wall, "size", new Vector2(1, 10));

        // The Warrior starts at x 10, the enemy 4 units to its right at 14, and the runner apart
        // at -10.
        GameObject warrior = Warrior();
        // The enemy is a plain Fighter on layer 0 with 2 shells and a mace of damage type 2. It
        // has no p_mover, so its Character gets no body.
        Fighter(Make("Enemy", null, 14, 1), 0, 2, "Mace", 2);
        Runner();

        // The camera follows the Warrior's transform.
        Add<GenericTransformFollowerScript>(Make("Camera", null, 0, 0), "target", warrior.transform);
        GameObject pet = Make("Pet", null, 1, 1);
        Add<PetBaseScript>(pet);
        // The pet leaves the scene after its script is added, so that script runs only in copies,
        // and dev_scripts holds the prefab itself, not a scene object.
        Engine.MakePrefab(pet);
        Add<dev_scripts>(Make("Dev", null, 0, 0), "_player", warrior, "_object", pet);
    }

    // The player: p_mover over its bodies, head, wheel, feet and effects, on the Ignore Raycast
    // layer so that its own rays pass through it; a Character with a sword.
    static GameObject Warrior()
    {
        GameObject warrior = Make("Warrior", null, 10, 1, IgnoreRaycast);
        Transform t = warrior.transform;
        // Each body is a Rigidbody2D on its own child object, kept on Ignore Raycast with the rest
        // of the Warrior.
        Rigidbody2D Body(string name, float x, float y) => Add<Rigidbody2D>(Make(name, t, x, y, IgnoreRaycast));
        Rigidbody2D move = Body("MoveBody", 0, 0);
        Transform head = Make("Head", t, 0, 1.2f, IgnoreRaycast).transform;
        // Head and HeadTarget start at the same point, 1.2 above the centre; the head's
        // DirectionalRotate takes the target as t1 and the head as t2.
        Transform headTarget = Make("HeadTarget", t, 0, 1.2f, IgnoreRaycast).transform;
        Add<DirectionalRotate>(head.gameObject, "t1", headTarget, "t2", head);
        var feet = new List<Foot>();
        // The left and right legs sit 0.4 to either side of the centre.
        foreach ((string side, float x) in new[] { ("L", -0.4f), ("R", 0.4f) })
        {
            GameObject leg = Make("Leg" + side, t, x, -0.4f, IgnoreRaycast);
            // The foot sits 0.5 under its leg, so 0.9 under the Warrior's centre.
            GameObject foot = Make("Foot" + side, leg.transform, 0, -0.5f, IgnoreRaycast);
            Add<Collider2D>(foot, "size", new Vector2(0.3f, 0.2f), "isTrigger", true);
            Add<Collider2D>(leg, "size", new Vector2(0.2f, 0.8f), "isTrigger", true);
            // Step targets are children of the Warrior, not of the leg, and sit 0.3 behind and
            // ahead of the leg: for the left leg, x -0.7 and -0.1 at y -0.8.
            var targets = new List<Transform> { Make("Foot" + side + "Back", t, x - 0.3f, -0.8f, IgnoreRaycast).transform, Make("Foot" + side + "Front", t, x + 0.3f, -0.8f, IgnoreRaycast).transform };
            feet.Add(Add<Foot>(foot, "targets", targets));
            // feet[feet.Count - 1] is the foot just added, so each WalkerScript gets its own leg's
            // foot.
            Add<WalkerScript>(leg, "_foot", feet[feet.Count - 1]);
        }
        Add<CapsuleCollider2D>(warrior, "size", new Vector2(1, 2));
        // PlayerInput is added to the Warrior itself, so actions sent through it reach p_mover on
        // the same object. direction is a second DirectionalRotate, on MoveBody, given that body
        // as rb.
        p_mover mover = Add<p_mover>(warrior, "_head", head, "m_PlayerInput", Add<PlayerInput>(warrior), "_force", 50f,
            "_headTarget", headTarget, "_rotateBody", Body("RotateBody", 0, 0.5f), "_moveBody", move,
            "_ballasts", new[] { Body("Ballast1", -0.5f, 0), Body("Ballast2", 0.5f, 0) },
            "direction", Add<DirectionalRotate>(move.gameObject, "rb", move), "_walkWheel", Make("WalkWheel", t, 0, -0.6f, IgnoreRaycast).transform,
            "_footTargets", feet, "_maxForce", 20f, "_minForce", 2f, "_plank", Body("Plank", 0, -0.8f),
            "_airRollEffect", EffectPrefab("AirRoll", "roll"), "_jumpEffect", EffectPrefab("JumpDust", "dust"), "_jumpShockWave", EffectPrefab("ShockWave", "null"));
        // The Foot components were made before the mover existed, so their body is filled in now
        // on the same components.
        foreach (Foot foot in feet)
            Add<Foot>(foot.gameObject, "body", mover);
        // Fighter returns the Character it added; adding again sets that Character's body to the
        // mover.
        Add<Character>(Fighter(warrior, IgnoreRaycast, 4, "Sword", 1).gameObject, "body", mover);
        return warrior;
    }

    // A Character with its HUD, its "Body" collider and one weapon of the damage type given.
    static Character Fighter(GameObject fighter, int layer, int shells, string weaponName, int damageType)
    {
        // Every part is named after the fighter, such as WarriorHud or EnemyBody, so Host's show
        // and touch can reach them by name.
        string n = fighter.name;
        // The HUD hangs 3 above the fighter; the health and damage bars share its origin, the
        // shield sits 0.3 above it and the power text 0.6.
        Transform t = fighter.transform, hud = Make(n + "Hud", t, 0, 3, layer).transform;
        GameObject body = Make(n + "Body", t, 0, 0, layer);
        body.tag = "Body";
        // The body collider, tagged "Body", is 1 by 2 and centred on the fighter.
        Add<Collider2D>(body, "size", new Vector2(1, 2));
        GameObject weapon = Make(weaponName, t, 1, 0, layer);
        // The weapon hangs 1 to the fighter's right, with a thin 0.2 by 1.5 trigger collider.
        Weapon w = Add<Weapon>(weapon, "_damageType", damageType);
        Add<Collider2D>(weapon, "size", new Vector2(0.2f, 1.5f), "isTrigger", true);
        // resist takes four values, and weapons holds just the one weapon made here.
        return Add<Character>(fighter, "resist", new[] { 0.9997f, 0.9998f, 0.9996f, 0.9995f }, "_shellCount", shells,
            "healthBar", Make(n + "Health", hud, 0, 0, layer).transform, "damageBar", Make(n + "Damage", hud, 0, 0, layer).transform,
            "shieldBar", Add<Animator>(Make(n + "Shield", hud, 0, 0.3f, layer)),
            "powerlevelText", Add<TextMeshProUGUI>(Make(n + "Power", hud, 0, 0.6f, layer)), "weapons", new List<Weapon> { w });
    }

    /// <summary>
    /// Each effect prefab has an animator, a sound and a sprite, plus an Effect naming its
    /// animation with a lifespan of 2. It leaves the scene, so only instantiated copies run.
    /// </summary>
    static GameObject EffectPrefab(string name, string anim)
    {
        GameObject effect = Make(name, null, 0, 0);
        Add<Animator>(effect);
        Add<AudioSource>(effect);
        Add<SpriteRenderer>(effect);
        Add<Effect>(effect, "_anim", anim, "_lifeSpan", 2);
        Engine.MakePrefab(effect);
        return effect;
    }

    /// <summary>
    /// The runner stands apart at x -10, with its two speed readouts at root level above it at y 6
    /// and 5.
    /// </summary>
    static void Runner()
    {
        GameObject runner = Make("Runner", null, -10, 1);
        Add<Collider2D>(runner);
        charBaseBehaviour behaviour = Add<charBaseBehaviour>(runner,
            "globalSpeedText", Add<TextMeshProUGUI>(Make("GlobalSpeed", null, -10, 6)),
            "forwardSpeedText", Add<TextMeshProUGUI>(Make("ForwardSpeed", null, -10, 5)),
            "_model", Make("RunnerModel", runner.transform, 0, 0).transform,
            "_wheel", Add<WheelJoint2D>(Make("RunnerWheel", runner.transform, 0, -0.5f)));
        // charControl needs the behaviour and the behaviour needs the control, so the behaviour is
        // made first and its control field is set on a second pass.
        Add<charBaseBehaviour>(runner, "control", Add<charControl>(runner, "_char", behaviour));
    }
}

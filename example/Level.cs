/*
 * Builds scene 0 entirely in code and keeps handles to the pieces the console host reads and
 * drives. Register makes Build the only scene builder, and the engine calls Build on each load of
 * scene 0. Build creates the ground and a wall, the camera, the HUD with its bars, kill counter
 * and inventory, the player with its weapon, a manager, four items and two enemies that drop them.
 * The helpers create objects and common components. Set then fills inspector fields by reflection,
 * private ones included, as a saved scene would. The static fields are filled during Build, and
 * Program reads them to address slots and print status.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part of scene 0: builds in code what the scene would hold, with the inspector fields
/// set as Unity's loader sets them.
/// </summary>
public static class Level
{
    /// <summary>
    /// Layer numbers; the masks below are built as 1 &lt;&lt; layer, so GroundLayer 8 gives 256,
    /// PlayerLayer 6 gives 64 and WallLayer 9 gives 512.
    /// </summary>
    const int PlayerLayer = 6, GroundLayer = 8, WallLayer = 9;

    public static Hoti1 player;
    /// <summary>
    /// Filled by Enemy in creation order, Swordsman then Thrower, and Status prints them in that
    /// order.
    /// </summary>
    public static readonly List<enemy> enemies = new List<enemy>();
    /// <summary>
    /// Index i is the object Slot i; Program's click, use and drag commands take their slot numbers
    /// as indexes into this list.
    /// </summary>
    public static readonly List<InventorySlot> slots = new List<InventorySlot>();
    public static TextMeshProUGUI kills, loot, description;
    /// <summary>
    /// Only seeThru receives this material; the wall object itself does not hold it.
    /// </summary>
    public static Material wall;

    /// <summary>
    /// Replaces the whole scene list, so this must run before SceneManager.LoadScene(0), as
    /// Program.Start does.
    /// </summary>
    public static void Register() => SceneManager.scenes = new List<System.Action> { Build };

    static void Build()
    {
        // The lists are static and Build runs on each load of scene 0, so without clearing, a
        // reload would keep the removed objects next to the new ones.
        enemies.Clear();
        slots.Clear();
        // Centred at y -0.5 with height 1, so the top face lies at y 0 and the plane spans -100 to
        // 100 on x and z.
        Box(Make("Ground", new Vector3(0, -0.5f, 0)), new Vector3(200, 1, 200)).gameObject.layer = GroundLayer;
        // Spans x -4 to 4, y 0 to 6 and z -4.25 to -3.75, which puts it between the camera at z -8
        // and the origin where the player starts.
        Box(Make("Wall", new Vector3(0, 3, -4)), new Vector3(8, 6, 0.5f)).gameObject.layer = WallLayer;
        wall = new Material();

        GameObject cameraObject = Make("Main Camera", new Vector3(0, 10, -8));
        // Program.Aim reads Camera.main, which Unity finds by this tag.
        cameraObject.tag = "MainCamera";
        cameraObject.transform.LookAt(Vector3.zero);
        Camera camera = cameraObject.AddComponent<Camera>();

        GameObject hud = Make("HUD", Vector3.zero);
        hud.AddComponent<Canvas>();
        healthBar playerBar = Bar("HealthBar", hud.transform);
        StaminaBar staminaBar = Make("StaminaBar", Vector3.zero, hud.transform).AddComponent<StaminaBar>();
        staminaBar.staminaFillImage = staminaBar.gameObject.AddComponent<Image>();
        ManaBar manaBar = Make("ManaBar", Vector3.zero, hud.transform).AddComponent<ManaBar>();
        manaBar.manaFillImage = manaBar.gameObject.AddComponent<Image>();
        kills = Text("Kills", hud.transform, "Kills: 0");
        Set(kills.gameObject.AddComponent<KillCounter>(), ("killText", kills));

        GameObject inventory = Make("Inventory", Vector3.zero, hud.transform);
        // Slots 0 to 3 are Universal and slot 4 is Equipment, spaced 100 apart on x. AddItem fills
        // only Universal slots, so loot lands in 0 to 3. An item reaches slot 4 only by a drag,
        // and only if it is Equipment, such as the helmet.
        for (int i = 0; i < 5; i++)
        {
            InventorySlot slot = Make("Slot" + i, new Vector3(100 * i, 0, 0), inventory.transform).AddComponent<InventorySlot>();
            slot.allowedSlotType = i < 4 ? ItemCategory.Universal : ItemCategory.Equipment;
            slots.Add(slot);
        }
        description = Text("Description", inventory.transform, "");
        loot = Text("Loot", inventory.transform, "");
        // Made without Make and then taken out of the scene by Engine.Prefab, so it serves only as
        // the template InventoryUI copies. AddItem sets the copy's itemData.
        GameObject item = new GameObject("Item");
        item.AddComponent<DragUI>();
        // A copy of the list is given, so InventoryUI holds its own list with the same slots.
        Set(inventory.AddComponent<InventoryUI>(), ("slots", new List<InventorySlot>(slots)), ("itemPrefab", Engine.Prefab(item)),
            ("descriptionText", description), ("lootText", loot));

        GameObject hoti = Make("Hoti", Vector3.zero);
        // The tag and layer 6 make the player match the enemies' WhatIsPlayer mask of 64.
        hoti.tag = "Player";
        hoti.layer = PlayerLayer;
        hoti.AddComponent<CharacterController>().size = new Vector3(1, 3, 1);
        Animator arms = hoti.AddComponent<Animator>();
        // Empty_Arms is added first, so it is layer 2's entry state, and its length of 0 means it
        // never ends. The three attack states have no trigger, so they start only when named, and
        // after 0.5 s they fall back to Empty_Arms.
        arms.AddState(2, "Empty_Arms");
        for (int i = 1; i <= 3; i++) arms.AddState(2, "Hoti_arm_attack_light_" + i, 0.5f);
        GameObject weapon = Make("Weapon", new Vector3(0, 0, 1), hoti.transform);
        // A trigger box one unit ahead of the player; the Triggers pass reports its overlaps
        // through OnTriggerEnter.
        Box(weapon, new Vector3(1.5f, 2, 1.5f)).isTrigger = true;
        weapon.AddComponent<PlayerSword>();
        // The names are Hoti1's field names as spelled there; Set assigns them even when private.
        player = Set(hoti.AddComponent<Hoti1>(), ("HP", 500), ("MaxHP", 500), ("atackCol", weapon),
            ("sword_particl", Particles(hoti.transform)), ("dash_particl", Particles(hoti.transform)));
        player.Healthbar = playerBar;
        player.staminaBar = staminaBar;
        player.manaBar = manaBar;
        // Both abilities are on from the start.
        player.isVampirismActive = true;
        player.isShieldAbilityUnlocked = true;
        seeThru see = hoti.AddComponent<seeThru>();
        see.mats = new[] { wall };
        see.Cam = camera;
        // 1 << 9 = 512, so only objects on the wall layer count for seeThru.
        see.Mask = 1 << WallLayer;
        CameraFollow follow = cameraObject.AddComponent<CameraFollow>();
        follow.target = hoti.transform;
        // Equal to the camera's starting position relative to the player at the origin.
        follow.offset = new Vector3(0, 10, -8);

        Make("Manager", Vector3.zero).AddComponent<restartLevel>();

        // Stat values must box to the field's exact type. restoreHP and bonusMaxHP are int, so
        // they take 50. The float fields take 30f or 40f, because a boxed int in a float field
        // makes FieldInfo.SetValue throw ArgumentException.
        ItemData apple = Item("Яблоко", "Восстанавливает 50 HP.", ItemCategory.Food, ("restoreHP", 50));
        ItemData bread = Item("Хлеб", "Восстанавливает 30 выносливости.", ItemCategory.Food, ("restoreStamina", 30f));
        ItemData potion = Item("Зелье маны", "Восстанавливает 40 маны.", ItemCategory.Potion, ("restoreMana", 40f));
        ItemData helmet = Item("Шлем", "+50 HP, +20 маны и выносливости.", ItemCategory.Equipment,
            ("bonusMaxHP", 50), ("bonusMaxMana", 20f), ("bonusMaxStamina", 20f));

        // Drops the apple and the helmet, each with a 100% chance.
        enemy swordsman = Enemy("Swordsman", new Vector3(15, 0, 15), camera.transform, apple, helmet);
        swordsman.sightRange = 8;
        swordsman.attackRange = 2;
        GameObject sword = Make("Sword", new Vector3(0, 0, 1), swordsman.transform);
        Box(sword, new Vector3(1, 1, 1.5f)).isTrigger = true;
        sword.AddComponent<sword>();
        // Inactive, so its trigger box takes part in no overlap check until something activates
        // it.
        sword.SetActive(false);
        // Has no trigger, so it starts only when named. After 1 s both events are sent to the
        // scripts on the swordsman, and the layer returns to Idle.
        swordsman.GetComponent<Animator>().AddState(0, "Armature|smg_atc", 1f, null, (1f, "EndAttack"), (1f, "AttackFinish"));
        // Shares the enemy's own Animator and Rigidbody.
        Set(swordsman.gameObject.AddComponent<swordMage>(), ("SWanim", swordsman.GetComponent<Animator>()),
            ("Rb", swordsman.GetComponent<Rigidbody>()), ("moveSpeed", 3.5f), ("atackCol", sword));

        enemy thrower = Enemy("Thrower", new Vector3(-20, 0, 20), camera.transform, potion, bread);
        thrower.Enemylong_range = true;
        thrower.sightRange = 15;
        thrower.attackRange = 10;
        // Entered through the "attack" trigger. ThrowKnife is sent 0.4 s in, and EndAttack and
        // AttackFinish follow at the 1 s end.
        thrower.GetComponent<Animator>().AddState(0, "Throw", 1f, "attack", (0.4f, "ThrowKnife"), (1f, "EndAttack"), (1f, "AttackFinish"));
        // A template like Item: once Engine.Prefab removes it from the scene, Sword_thrower can
        // copy it.
        GameObject knife = new GameObject("Knife");
        knife.AddComponent<Rigidbody>();
        Box(knife, new Vector3(0.3f, 0.3f, 0.3f)).isTrigger = true;
        knife.AddComponent<Projectile>();
        Sword_thrower throwing = Set(thrower.gameObject.AddComponent<Sword_thrower>(), ("SWanim", thrower.GetComponent<Animator>()),
            ("Rb", thrower.GetComponent<Rigidbody>()));
        throwing.knifePrefab = Engine.Prefab(knife);
        // One unit up and one ahead of the thrower.
        throwing.throwPoint = Make("ThrowPoint", new Vector3(0, 1, 1), thrower.transform).transform;
    }

    /// <summary>
    /// Builds a tagged enemy with a 1×3×1 box, a NavMeshAgent, a Rigidbody and an Animator. Idle is
    /// the entry state and never ends. getHit lasts 0.5 s and sends Stun_exit, and dead lasts 2 s
    /// and sends Death_particle_End. A health bar above the enemy faces cam.
    /// </summary>
    static enemy Enemy(string name, Vector3 position, Transform cam, params ItemData[] drops)
    {
        GameObject body = Make(name, position);
        body.tag = "Enemy";
        Box(body, new Vector3(1, 3, 1));
        body.AddComponent<NavMeshAgent>();
        body.AddComponent<Rigidbody>();
        Animator animator = body.AddComponent<Animator>();
        animator.AddState(0, "Idle");
        animator.AddState(0, "getHit", 0.5f, null, (0.5f, "Stun_exit"));
        animator.AddState(0, "dead", 2f, null, (2f, "Death_particle_End"));
        // 2.5 units above the body's origin.
        healthBar bar = Bar("HealthBar", body.transform, new Vector3(0, 2.5f, 0));
        bar.gameObject.AddComponent<bilBoard>().Cam = cam;
        // Each enemy starts with 60 of 60 HP.
        enemy ai = Set(body.AddComponent<enemy>(), ("HP", 60), ("MaxHP", 60), ("DeathPartivalePF", Particles(body.transform)));
        ai.Healthbar = bar;
        ai.whatIsGround = 1 << GroundLayer;
        ai.WhatIsPlayer = 1 << PlayerLayer;
        ai.walkPointRange = 5;
        ai.model = Make("Model", Vector3.zero, body.transform).transform;
        // Every drop is given a 100% chance.
        body.AddComponent<EnemyLoot>().lootTable = drops.Select(drop => new LootDrop { itemToDrop = drop, dropChance = 100 }).ToList();
        enemies.Add(ai);
        return ai;
    }

    static GameObject Make(string name, Vector3 localPosition, Transform parent = null)
    {
        var made = new GameObject(name);
        // The new object is at the origin with no rotation, so keeping its world pose changes
        // nothing. localPosition is then set relative to the parent, or the world when parent is
        // null.
        made.transform.SetParent(parent);
        made.transform.localPosition = localPosition;
        return made;
    }

    static Collider Box(GameObject owner, Vector3 size)
    {
        Collider box = owner.AddComponent<Collider>();
        box.size = size;
        return box;
    }

    static healthBar Bar(string name, Transform parent, Vector3 localPosition = default)
    {
        // The slider sits on the bar's own object.
        healthBar bar = Make(name, localPosition, parent).AddComponent<healthBar>();
        bar.HealthSlider = bar.gameObject.AddComponent<Slider>();
        return bar;
    }

    static ParticleSystem Particles(Transform parent) => Make("Particles", Vector3.zero, parent).AddComponent<ParticleSystem>();

    static TextMeshProUGUI Text(string name, Transform parent, string text)
    {
        TextMeshProUGUI label = Make(name, Vector3.zero, parent).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    static ItemData Item(string name, string text, ItemCategory category, params (string, object)[] stats)
    {
        // The stats are set first, then the name, description and category.
        ItemData data = Set(ScriptableObject.CreateInstance<ItemData>(), stats);
        data.itemName = name;
        data.description = text;
        data.itemCategory = category;
        return data;
    }

    /// <summary>Sets fields by name, private [SerializeField] ones too, as the scene's loader does.</summary>
    static T Set<T>(T target, params (string field, object value)[] fields)
    {
        // GetField searches only T's own declared and public members, so private fields of a base
        // class are not found. An unknown name makes GetField return null, and SetValue then
        // throws NullReferenceException.
        foreach (var (field, value) in fields)
            typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        return target;
    }
}

/*
 * Drives the game through Program.Command strings that press or hold keys, aim the cursor at a
 * world x and z, wait, click, use and drag inventory slots, then checks positions, bars and texts
 * on the objects Level exposes. xUnit builds a new GameTests for every test, so the constructor's
 * Program.Start runs before each one, and the tests expect to begin with the player at the origin,
 * 500 health and full stamina and mana. Do sends its commands in order and returns only the last
 * status text, which Bag reads after a zero wait.
 */
using UnityEngine;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test loads the example's level and drives it with the example's own commands.</summary>
public class GameTests
{
    public GameTests() => Program.Start();

    /// <summary>
    /// Each command's status replaces the previous one, so only the last is returned; with no
    /// commands the result is null.
    /// </summary>
    static string Do(params string[] commands)
    {
        string status = null;
        foreach (string command in commands) status = Program.Command(command);
        return status;
    }
    static Hoti1 Player => Level.player;
    static enemy Swordsman => Level.enemies[0];
    static enemy Thrower => Level.enemies[1];
    static float Hp => Player.Healthbar.HealthSlider.value;
    static float Stamina => Player.staminaBar.staminaFillImage.fillAmount;
    static float Mana => Player.manaBar.manaFillImage.fillAmount;
    static Vector3 At(Component c) => c.transform.position;
    static float Apart(Component a, Component b) => Vector3.Distance(At(a), At(b));
    /// <summary>
    /// A zero wait changes nothing and only yields the status line; the text after "bag: " lists
    /// the slots in order, with "-" for an empty one.
    /// </summary>
    static string Bag => Do("wait 0").Split("bag: ")[1];

    /// <summary>
    /// Walks diagonally toward the swordsman, which starts near (15, 0, 15), aims at its x and z,
    /// then teleports with G.
    /// </summary>
    static void TeleportToSwordsman() => Do("hold W+D 1.5", $"aim {At(Swordsman).x} {At(Swordsman).z}", "press G");

    [Fact]
    public void Move_WalksByTheCameraTurnsToTheCursorAndSprintSpendsStamina()
    {
        // One second of walking is expected to reach z 4, a walk speed of 4 units per second.
        Do("hold W 1");
        Assert.Equal(4f, At(Player).z, 1);
        // One second of sprinting right reaches x 16 and costs 0.15 stamina: sprint speed 16,
        // drain 0.15 per second.
        Do("hold D+LeftShift 1");
        Assert.Equal(16f, At(Player).x, 1);
        Assert.Equal(0.85f, Stamina, 2);
        // From (16, 0, 4) the aimed point (30, 4) lies straight along +x, so after half a second
        // of turning forward.x should be near 1.
        Do("aim 30 4", "wait 0.5");
        Assert.True(Player.transform.forward.x > 0.99f);
    }

    [Fact]
    public void Sprint_EndsWithTheStamina_WhichComesBackOnlyAfterASecond()
    {
        // At 0.15 per second, full stamina lasts about 6.67 seconds, so 6.8 seconds empties it.
        Do("hold S+LeftShift 6.8");
        Assert.Equal(0f, Stamina);
        float z = At(Player).z;
        // With no stamina the shift key is expected to do nothing: half a second at walking speed
        // 4 moves 2 units back.
        Do("hold S+LeftShift 0.5");
        Assert.Equal(z - 2f, At(Player).z, 1);
        // Stamina ran out about 0.13 seconds before the first hold ended, so 0.13 + 0.5 + 0.3 ≈
        // 0.93 seconds later it is still empty; 0.2 more passes the one-second delay.
        Do("wait 0.3");
        Assert.Equal(0f, Stamina);
        Do("wait 0.2");
        Assert.True(Stamina > 0f);
    }

    [Fact]
    public void Dash_GoesWhereThePlayerFacesForStamina()
    {
        // Facing straight down -z from the origin, the dash is expected to end at z -10 and leave
        // 0.75 stamina.
        Do("aim 0 -10", "wait 0.5", "press Mouse0", "press Space", "wait 0.3");
        Assert.Equal(-10f, At(Player).z, 1);
        Assert.Equal(0.75f, Stamina, 2);
    }

    [Fact]
    public void Dash_IsRefusedInItsCooldownAndWithoutStamina_AndThePlayerIsUnhurtInIt()
    {
        Do("aim 0 -10", "wait 0.5", "press Space");
        // Hit during the dash, the player keeps all 500 health.
        Player.GetAttacked(100);
        Assert.Equal(500f, Hp);
        // This Space falls within the dash cooldown, so the player stays at z -10.
        Do("wait 0.3", "press Space", "wait 0.3");
        Assert.Equal(-10f, At(Player).z, 1);
        // Six seconds of sprinting drain the stamina, so the dash after it should not move the
        // player.
        Do("hold S+LeftShift 6");
        float z = At(Player).z;
        Do("press Space", "wait 0.3");
        Assert.Equal(z, At(Player).z, 1);
    }

    [Fact]
    public void Attack_HitsTheEnemyTheWeaponEntersAndVampirismHeals()
    {
        TeleportToSwordsman();
        Do("wait 0.5");
        float hp = Hp;
        // One hit takes the swordsman from 60 to 45, 15 damage, and vampirism adds 1 to the
        // player's health.
        Do("press Mouse0", "wait 0.6");
        Assert.Equal(45f, Swordsman.Healthbar.HealthSlider.value);
        Assert.Equal(hp + 1, Hp);
    }

    [Fact]
    public void Combo_TakesEachNextHitPastFortyPercentOfThePrevious()
    {
        var arms = Player.GetComponent<Animator>();
        // The first light attack is expected to play on animator layer 2; a press 0.25 seconds
        // later reaches the third attack, and half a second idle returns the layer to Empty_Arms.
        Do("press Mouse0", "press Mouse0");
        Assert.True(arms.GetCurrentAnimatorStateInfo(2).IsName("Hoti_arm_attack_light_1"));
        Do("wait 0.25", "press Mouse0", "wait 0.3");
        Assert.True(arms.GetCurrentAnimatorStateInfo(2).IsName("Hoti_arm_attack_light_3"));
        Do("wait 0.5");
        Assert.True(arms.GetCurrentAnimatorStateInfo(2).IsName("Empty_Arms"));
    }

    [Fact]
    public void Teleport_GoesNextToTheNearestEnemyForMana()
    {
        TeleportToSwordsman();
        // The player should land 1.5 units from the swordsman; the 0.78 mana is read one second
        // after the teleport.
        Assert.Equal(1.5f, Apart(Player, Swordsman), 1);
        Do("wait 1");
        Assert.Equal(0.78f, Mana, 2);
    }

    [Fact]
    public void Teleport_WithNoEnemyInRange_MovesNothingAndSpendsNoMana()
    {
        // No enemy is in range at the start, so G leaves the player at the origin and the mana
        // full.
        Do("press G");
        Assert.Equal(Vector3.zero, At(Player));
        Assert.Equal(1f, Mana);
    }

    [Fact]
    public void Shield_KeepsThePlayerUnhurtForItsTime_OnceACharge()
    {
        Do("press E");
        // The shield absorbs a 100-point hit; 3.1 seconds later it has ended and the same hit
        // costs 100.
        Player.GetAttacked(100);
        Assert.Equal(500f, Hp);
        Do("wait 3.1");
        Player.GetAttacked(100);
        Assert.Equal(400f, Hp);
        // After three more presses 3.1 seconds apart the hit lands, so by then pressing E gives no
        // shield.
        Do("press E", "wait 3.1", "press E", "wait 3.1", "press E");
        Player.GetAttacked(100);
        Assert.Equal(300f, Hp);
    }

    [Fact]
    public void Player_HurtToDeath_TakesNoMoreInput()
    {
        Do("hold W 1");
        // 499 damage leaves 1 health and the next point kills; a second of S and Space afterwards
        // should leave the player at z 4, where the first walk ended.
        Player.GetAttacked(499);
        Assert.Equal(1f, Hp);
        Player.GetAttacked(1);
        Do("hold S+Space 1");
        Assert.Equal(4f, At(Player).z, 1);
    }

    [Fact]
    public void MeleeEnemy_PatrolsThenChasesThePlayerItSees()
    {
        Do("wait 1");
        // After a second of patrol the swordsman has left its start at (15, 0, 15).
        Assert.NotEqual(new Vector3(15, 0, 15), At(Swordsman));
        // Steps toward the swordsman in 0.1-second holds, at most 50, until it is within 7 units;
        // within 2 seconds it should have closed to under 3.
        for (int i = 0; i < 50 && Apart(Player, Swordsman) > 7f; i++) Do("hold W+D 0.1");
        Do("wait 2");
        Assert.True(Apart(Player, Swordsman) < 3f);
    }

    [Fact]
    public void MeleeEnemy_SwingsItsSwordOncePerSwing()
    {
        TeleportToSwordsman();
        Do("wait 0.5");
        // Half a second after the teleport one swing costs 80 of the 500 health; one more second
        // brings exactly one more swing, down to 340.
        Assert.Equal(420f, Hp);
        Do("wait 1");
        Assert.Equal(340f, Hp);
    }

    [Fact]
    public void RangedEnemy_ThrowsAKnifeThatHurtsThePlayer()
    {
        Do("hold W+A 1.5");
        // Polls in 0.1-second steps, up to 30 seconds, until health drops; one knife costs 50,
        // thrown from at most 10 units.
        for (int i = 0; i < 300 && Hp == 500f; i++) Do("wait 0.1");
        Assert.Equal(450f, Hp);
        Assert.True(Apart(Player, Thrower) <= 10f);
    }

    [Fact]
    public void RangedEnemy_ApproachesShootsAndBacksOffByDistance()
    {
        Do("hold W+A 1.5");
        // The thrower first closes in, then stands still once within 10 units; after the player
        // teleports next to it, it backs off past 6 units within 2 seconds.
        float before = Apart(Player, Thrower);
        Do("wait 0.5");
        Assert.True(Apart(Player, Thrower) < before);
        for (int i = 0; i < 100 && Apart(Player, Thrower) > 10f; i++) Do("wait 0.1");
        Vector3 stop = At(Thrower);
        Do("wait 0.5");
        Assert.Equal(stop, At(Thrower));
        Do("press G", "wait 2");
        Assert.True(Apart(Player, Thrower) > 6f);
    }

    [Fact]
    public void KilledEnemy_IsCountedOnce_DropsLoot_HidesAndRespawns()
    {
        TeleportToSwordsman();
        // Five 15-point hits exceed the swordsman's 60 health, yet the counter must read one kill.
        for (int i = 0; i < 5; i++) Do("press Mouse0", "wait 0.6");
        Assert.Equal("Kills: 1", Level.kills.text);
        Assert.Equal("Шлем", Level.loot.text);
        Assert.StartsWith("Яблоко, Шлем, -", Bag);
        // Three seconds after death the swordsman is hidden; polling in 0.01-second steps, up to
        // 10 seconds, waits for it to return at x 15 with 60 health.
        Do("wait 3");
        Assert.False(Swordsman.gameObject.activeSelf);
        for (int i = 0; i < 1000 && !Swordsman.gameObject.activeSelf; i++) Do("wait 0.01");
        Assert.Equal(15f, At(Swordsman).x, 1);
        Assert.Equal(60f, Swordsman.Healthbar.HealthSlider.value);
    }

    [Fact]
    public void Inventory_ShowsEatsEquipsAndUnequips()
    {
        // RollLoot is expected to put its items straight into the bag: the apple in slot 0, the
        // helmet in slot 1.
        Swordsman.GetComponent<EnemyLoot>().RollLoot();
        Assert.Equal("Яблоко Восстанавливает 50 HP.", Do("click 0").Split("description: ")[1].Split(" |")[0]);
        Player.GetAttacked(100);
        // Eating restores 50 (400 to 450) and empties slot 0; dragging the helmet into slot 4
        // equips it, raising max health to 550 without changing current health.
        Do("use 0");
        Assert.Equal(450f, Hp);
        Assert.Equal("-, Шлем, -, -, -", Bag);
        Do("drag 1 4");
        Assert.Equal(550f, Player.Healthbar.HealthSlider.maxValue);
        Assert.Equal(450f, Hp);
        Do("drag 4 1");
        Assert.Equal(500f, Player.Healthbar.HealthSlider.maxValue);
        Assert.Equal("-, Шлем, -, -, -", Bag);
    }

    [Fact]
    public void Inventory_FullBag_WrongSlot_NotEdible_AndUnequipClampsHealth()
    {
        // Three rolls overflow the five slots, which shows the bag-full message.
        for (int i = 0; i < 3; i++) Swordsman.GetComponent<EnemyLoot>().RollLoot();
        Assert.Equal("Инвентарь полон!", Level.loot.text);
        // Using the helmet and dragging the apple into equipment slot 4 are both refused, so the
        // bag is unchanged.
        Do("use 1", "drag 0 4");
        Assert.Equal("Яблоко, Шлем, Яблоко, Шлем, -", Bag);
        // With the helmet equipped the max is 550 and the apple heals 500 to 550; unequipping
        // clamps health to 500, so a 50-point hit leaves 450.
        Do("drag 1 4", "use 0", "drag 4 1");
        Player.GetAttacked(50);
        Assert.Equal(450f, Hp);
    }

    [Fact]
    public void Camera_FollowsThePlayer_AndHealthBarsFaceIt()
    {
        Do("hold D 2", "wait 0.5");
        Transform cam = Camera.main.transform;
        // The camera should sit at the player's position plus (0, 10, -8), and each health bar
        // should face the same way as the camera.
        Assert.True(Vector3.Distance(At(Player) + new Vector3(0, 10, -8), cam.position) < 0.05f);
        Assert.True(Vector3.Distance(cam.forward, Swordsman.Healthbar.transform.forward) < 0.01f);
    }

    [Fact]
    public void SeeThrough_HoleGrowsBehindTheWallAndShrinksWithout()
    {
        Do("wait 1");
        // The hole size is expected above 0.25 one second in, and below 0.02 after walking right
        // for 2 seconds and waiting 2 more.
        Assert.True(Level.wall.GetFloat(seeThru.SizeId) > 0.25f);
        Do("hold D 2", "wait 2");
        Assert.True(Level.wall.GetFloat(seeThru.SizeId) < 0.02f);
    }

    [Fact]
    public void R_RebuildsTheLevel_AndEscapeQuits()
    {
        Do("hold W 1");
        // R rebuilds the level, putting the player back at the origin; Escape goes through the
        // stub's Quit, which clears Application.isPlaying.
        Do("press R");
        Assert.Equal(Vector3.zero, At(Player));
        Do("press Escape");
        Assert.False(Application.isPlaying);
    }
}

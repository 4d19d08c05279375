/*
 * Tests weapons, spells and the shop through the main scene's commands. Play starts the game,
 * fills the static fields, walks the player onto each named weapon to pick it up, then sets it at
 * (0, 0, 5) and enters the fight stance. Damage is read as the trader's health falling from 100.
 * Spells finds instantiated copies by their "(Clone)" name, which is how fireballs, bolts, effects
 * and potions are counted. In these tests the left button fires the first weapon picked up and the
 * right button the second.
 */
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

// Melee and ranged weapons, projectiles and their effects, and the shop, run through the
// example's scenes and commands.
public class WeaponTests
{
    /// <summary>
    /// Every Play reassigns these statics, and tests never run in parallel, so each test reads only
    /// what its own Play set.
    /// </summary>
    static GameObject player, trader;
    static Scr_PlayerCtrl ctrl;
    static Scr_LittleKnightStats stats;
    static Scr_NPCStats traderStats;

    // The weapons named are picked up (right hand, then left) and the player stands at x = 0, z = 5,
    // facing the trader 3 to the north, in the fight stance: a walk the commands could make.
    static void Play(params string[] weapons)
    {
        Game.Play();
        player = GameObject.FindGameObjectWithTag("Player");
        ctrl = player.GetComponent<Scr_PlayerCtrl>();
        stats = player.GetComponent<Scr_LittleKnightStats>();
        trader = GameObject.Find("Trader");
        traderStats = trader.GetComponent<Scr_NPCStats>();
        foreach (string name in weapons)
        {
            player.transform.position = GameObject.Find(name).transform.position;
            Game.Run("press F\nwait 1");
        }
        player.transform.position = new Vector3(0, 0, 5);
        Game.Run("wait 1\npress Tab");
    }

    static GameObject[] Spells(string name)
    {
        // The name must match exactly, so the scene's original objects are not counted.
        return Host.SceneObjects.Where(go => go.name == name + "(Clone)").ToArray();
    }

    /// <summary>
    /// A swing at nothing leaves the sword silent and strengthProcess at 0. After 1 s of W the
    /// trader is in reach, and the hit takes 5 base attack plus the sword's 5. It also makes the
    /// player the trader's attacker, plays the sound, and adds 0.02 to strengthProcess, twice the
    /// unarmed 0.01.
    /// </summary>
    [Fact]
    public void ASwordHitDamagesByBaseAttackPlusItsModifierAndSoundsOnlyOnAHit()
    {
        Play("Sword");
        AudioSource sound = GameObject.Find("Sword").GetComponent<AudioSource>();
        sound.isPlaying = false; // it sounded at the pick-up
        Game.Run("mouse 0\nwait 1"); // a swing at nothing
        Assert.False(sound.isPlaying);
        Assert.Equal(0, stats.strengthProcess);

        Game.Run("hold W 1\nmouse 0");
        Assert.Equal(100 - (5 + 5), traderStats.currentHealth);
        Assert.Same(player, trader.GetComponent<CharacterAI>().attacker);
        Assert.True(sound.isPlaying);
        Assert.Equal(0.02f, stats.strengthProcess);
    }

    [Fact]
    public void AStaffSpendsManaAndFiresFlatTowardTheGroundUnderThePointer()
    {
        Play("FireStaff");
        GameObject staff = GameObject.Find("FireStaff");
        Game.Run("point 1280 360\nwait 1\nmouse 0");
        ProjectileSpell fireball = Spells("Fireball").Single().GetComponent<ProjectileSpell>();
        Assert.Same(player, fireball.instantiator);
        // A cast leaves mana between 80 and 81.
        Assert.InRange(ctrl.mana, 80, 81);
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        // The ray is extended to the y = 0 plane: origin minus direction times (origin.y /
        // direction.y). The staff's position is then subtracted from that point, and y is zeroed
        // to give a flat aim.
        Vector3 aim = ray.origin - ray.direction * (ray.origin.y / ray.direction.y) - staff.transform.position;
        aim.y = 0;
        // A dot product above 0.999 between unit vectors means an angle under about 2.6 degrees.
        Assert.True(Vector3.Dot(aim.normalized, fireball.transform.forward) > 0.999f);

        ctrl.mana = 10;
        // At mana 10 no second fireball appears. One second later mana reads 13 to 14, which is
        // regeneration only.
        Game.Run("wait 1\nmouse 0");
        Assert.Single(Spells("Fireball"));
        Assert.InRange(ctrl.mana, 13, 14);
    }

    [Fact]
    public void TheStaffSkeletonAimsItsSpellAtTheOneItFights()
    {
        Play();
        GameObject skeleton = GameObject.Find("StaffSkeleton");
        player.transform.position = new Vector3(24, 0, 37);
        // Host.Step advances up to 300 frames, stopping early once a fireball exists. If none
        // appears, Single below throws.
        for (int i = 0; i < 300 && Spells("Fireball").Length == 0; i++)
            Host.Step();

        ProjectileSpell fireball = Spells("Fireball").Single().GetComponent<ProjectileSpell>();
        Assert.Same(skeleton, fireball.instantiator);
        Assert.Same(player, skeleton.GetComponent<CharacterAI>().attacker);
        Vector3 aim = player.transform.position - skeleton.transform.position;
        aim.y = 0;
        // The flat aim from the skeleton to the player must match the fireball's forward within
        // about 2.6 degrees.
        Assert.True(Vector3.Dot(aim.normalized, fireball.transform.forward) > 0.999f);
    }

    [Fact]
    public void AFireballHitsSetsBurningAndAFreezeEndsTheBurn()
    {
        Play("FireStaff", "IceStaff");
        Game.Run("mouse 0\nwait 0.3");
        Assert.Empty(Spells("Fireball"));
        // Each fireball costs 30 (100 to 70, then 65 to 35).
        Assert.Equal(100 - 15 - 15, traderStats.currentHealth);
        Scr_FireEffect fire = trader.GetComponent<Scr_FireEffect>();
        GameObject burn = Spells("BurnPS").Single();
        Assert.NotEmpty(Spells("FireballBurst"));

        Game.Run("wait 1");
        // The burn takes 5 over the next second, and the BurnPS sits on the trader's position.
        Assert.Equal(70 - 5, traderStats.currentHealth);
        Assert.Equal(trader.transform.position, burn.transform.position);

        Game.Run("mouse 0\nwait 0.3");
        Assert.Equal(65 - 30, traderStats.currentHealth);
        // The second hit reuses the existing Scr_FireEffect rather than adding another.
        Assert.Same(fire, trader.GetComponents<Scr_FireEffect>().Single());

        Game.Run("mouse 1\nwait 0.3");
        Assert.NotNull(trader.GetComponent<Scr_FreezeEffect>());
        // The right button fires the IceStaff, and the freeze sets the fire effect's counter to 0.
        Assert.Equal(0, fire.counter);
    }

    [Fact]
    public void AFireballEndsOnAHitWithoutStatsOrWhenItsParticleStops()
    {
        Play("FireStaff");
        Game.Run("point 1280 360\nwait 1\nmouse 0\nwait 4.8");
        // A fireball that hits nothing still exists 4.8 s after the cast and is gone by 5.1 s.
        Assert.Single(Spells("Fireball"));
        Game.Run("wait 0.3");
        Assert.Empty(Spells("Fireball"));

        player.transform.position = new Vector3(-15, 0, -5);
        Game.Run("point 640 360\nwait 1\nmouse 0\nwait 0.2");
        // Fired from (-15, 0, -5), the fireball hits something without stats within 0.5 s. It ends
        // there and leaves a FireballBurst.
        Assert.Single(Spells("Fireball"));
        Game.Run("wait 0.3");
        Assert.Empty(Spells("Fireball"));
        Assert.NotEmpty(Spells("FireballBurst"));
    }

    [Fact]
    public void AnIceboltFreezesAndSticksARepeatLengthensItAndFireEndsIt()
    {
        Play("IceStaff", "FireStaff");
        NavMeshAgent agent = trader.GetComponent<NavMeshAgent>();
        Game.Run("mouse 0\nwait 0.3");
        Scr_FreezeEffect freeze = trader.GetComponent<Scr_FreezeEffect>();
        // The first bolt divides the agent's speed of 3.5 by 1.2, takes 10 health, and parents
        // itself to the trader.
        Assert.Equal(3.5f / 1.2f, agent.speed, 4);
        Assert.Equal(90, traderStats.currentHealth);
        GameObject bolt = Spells("Icebolt").Single();
        Assert.Same(trader.transform, bolt.transform.parent);

        Game.Run("wait 0.3\nmouse 0\nwait 0.2");
        Assert.Same(freeze, trader.GetComponents<Scr_FreezeEffect>().Single());
        // A second bolt keeps the one Scr_FreezeEffect, raises its counter from 5 to 7, divides
        // the speed by a further 1.1, and takes another 10.
        Assert.Equal(5 + 2, freeze.counter);
        Assert.Equal(3.5f / 1.2f / 1.1f, agent.speed, 4);
        Assert.Equal(80, traderStats.currentHealth);

        Game.Run("wait 0.5");
        // One more point of health is lost in the next 0.5 s.
        Assert.Equal(79, traderStats.currentHealth);
        Game.Run("mouse 1\nwait 0.3");
        Assert.Equal(0, freeze.counter);
        Game.Run("wait 1");
        // One second after the fire ends the freeze, the speed is back at 3.5.
        Assert.Equal(3.5f, agent.speed);

        Game.Run("wait 2.8");
        // The bolt is destroyed by 5.4 s after the first cast (0.3 + 0.3 + 0.2 + 0.5 + 0.3 + 1 +
        // 2.8).
        Assert.True(bolt == null);
    }

    [Fact]
    public void TheTradersShopSellsForMoneyAndClosesWithTheDialogue()
    {
        Game.Play();
        stats = GameObject.FindGameObjectWithTag("Player").GetComponent<Scr_LittleKnightStats>();
        Game.Run("hold W 3.6\npress F\nclick Shop"); // F talks within 1 of the trader's feet
        Transform list = Host.FindAny("ItemsPanel").transform;
        // The shop lists a potion, a sword and a helmet in that order, and the potion is priced 5.
        Assert.Equal(new[] { "PotionIcon", "SwordIcon", "HelmetIcon" }, Enumerable.Range(0, list.childCount).Select(i => list.GetChild(i).GetComponent<Image>().sprite.name));
        Assert.Equal("5", list.GetChild(0).GetChild(0).GetComponent<Text>().text);
        Text money = Host.FindAny("PlayersMoney").GetComponent<Text>();
        Assert.Equal("20", money.text);

        // Five purchases at 5 against 20 money: the first four each spawn a potion and bring money
        // to 0, and the fifth spawns nothing.
        Game.Run(string.Concat(Enumerable.Repeat("click ShopButton(Clone)\n", 5)) + "wait 0.1");
        Assert.Equal(0, stats.money);
        Assert.Equal("0", money.text);
        Assert.Equal(4, Spells("Potion").Length);
        Vector3 at = GameObject.FindGameObjectWithTag("Player").transform.position;
        // Each potion appears at the player's x and z.
        Assert.All(Spells("Potion"), p => Assert.Equal((at.x, at.z), (p.transform.position.x, p.transform.position.z)));

        Game.Run("hold S 2");
        // Walking away closes the dialogue. This also hides the ShopPanel and empties its item
        // list.
        Assert.False(Host.FindAny("ShopPanel").activeSelf);
        Assert.Equal(0, list.childCount);
    }
}

/*
 * Checks the damage arithmetic first on a bare target built for scene 99, then in the played main
 * scene. Load registers Build for that scene, loads it and steps once. Build fills the static
 * target and attacker fields that the first three tests read, so each of those tests calls Load
 * before touching them. The last two tests instead start the game and find the player, the HP bar
 * and the chest by name.
 */
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Rules that the damage jobs rest on: Scr_CharacterStats.TakeDmg through the engine stand-in, and
// the player's own damage and healing (Scr_LittleKnightStats); then the job itself from the start.
public class DamageRuleTests
{
    /// <summary>
    /// Reassigned through Build on each Load, so each test works on a newly built target.
    /// </summary>
    static Scr_CharacterStats target;
    static GameObject attacker;

    static void Build()
    {
        var go = new GameObject("Target");
        go.AddComponent<Animator>();
        target = go.AddComponent<Scr_CharacterStats>();
        // Defence 5 drives every figure below: 20 from the front costs 20 - 5 = 15, leaving 85.
        target.def.AddToBaseValue(5);
        attacker = new GameObject("Attacker");
    }

    static void Load()
    {
        Host.RegisterScene(99, Build);
        Host.LoadSceneNow(99);
        Host.Step();
    }

    [Fact]
    public void DefenceComesOffAndAHitFromBehindAddsTheRawAmount()
    {
        Load();
        attacker.transform.position = new Vector3(0, 0, 2);
        target.TakeDmg(20, string.Empty, attacker);
        Assert.Equal(85, target.currentHealth);
        Assert.Equal("FrontDmg", target.animCtrl.state);

        // Behind now: the 35 lost, 85 down to 50, is the 15 left after defence plus the raw 20.
        attacker.transform.position = new Vector3(0, 0, -2);
        target.TakeDmg(20, string.Empty, attacker);
        Assert.Equal(50, target.currentHealth);
        Assert.Equal("BackDmg", target.animCtrl.state);
    }

    [Fact]
    public void EveryHitCostsAtLeastOne()
    {
        Load();
        // 2 less defence 5 would be -3, but the hit is raised to 1, so 100 becomes 99.
        target.TakeDmg(2, string.Empty);
        Assert.Equal(99, target.currentHealth);
    }

    [Fact]
    public void DeathAtZeroIsConfirmedAndTheDeadTakeNoDamage()
    {
        Load();
        // 105 less 5 is exactly the starting 100, so health reaches 0 and the Death trigger is
        // set; the Step lets the animator enter that state.
        target.TakeDmg(105, string.Empty);
        Assert.Equal(0, target.currentHealth);
        Assert.Contains("Death", target.animCtrl.triggers);
        Host.Step();
        Assert.True(target.animCtrl.GetCurrentAnimatorStateInfo(0).IsName("Death"));

        target.TakeDmg(50, string.Empty);
        Assert.Equal(0, target.currentHealth);
    }

    [Fact]
    public void ThePlayersHpBarShowsEachHitAndHealingStopsAtTheMaximum()
    {
        Game.Play();
        Scr_LittleKnightStats player = GameObject.Find("Player").GetComponent<Scr_LittleKnightStats>();
        Image bar = GameObject.Find("HPFill").GetComponent<Image>();
        var behind = new GameObject("Attacker");
        // Two units back along the facing of the player's first child, so the hit counts as from
        // behind.
        behind.transform.position = player.transform.position - player.transform.GetChild(0).forward * 2;

        // The 40 lost is 20 plus the raw 20 from behind, with no defence taken off; the bar's fill
        // is health over 100, here 0.6.
        player.TakeDmg(20, string.Empty, behind);
        Assert.Equal(60, player.currentHealth);
        Assert.Equal(0.6f, bar.fillAmount, 3);
        player.Heal(15);
        Assert.Equal(0.75f, bar.fillAmount, 3);
        // Healing 100 from 75 would give 175; it is capped at 100 and the bar fills to 1.
        player.Heal(100);
        Assert.Equal(100, player.currentHealth);
        Assert.Equal(1f, bar.fillAmount, 3);
    }

    // From the start: unarmed hits from behind the chest (5 and 5 again) break it; it takes no more.
    [Fact]
    public void HitsFromBehindBreakTheChestAndItTakesNoMore()
    {
        Game.Play();
        GameObject player = GameObject.Find("Player");
        Scr_CharacterStats chest = GameObject.Find("Chest").GetComponent<Scr_CharacterStats>();
        player.transform.position = new Vector3(5, 0, -5.8f); // behind the chest, instead of walking there
        Game.Run("wait 2\npress Tab\nmouse 0");
        Assert.Equal(10, chest.currentHealth);
        Assert.Equal("BackDmg", chest.animCtrl.state);

        // The 0.6 s waits space the clicks; the third click lands on the broken chest, whose
        // health and Death state stay as they were.
        Game.Run("wait 0.6\nmouse 0");
        Assert.Equal(0, chest.currentHealth);
        Assert.Contains("Death", chest.animCtrl.triggers);
        Game.Run("wait 0.6\nmouse 0");
        Assert.Equal(0, chest.currentHealth);
        Assert.Equal("Death", chest.animCtrl.state);
        Assert.Equal(0.003f, player.GetComponent<Scr_LittleKnightStats>().strengthProcess, 4);
    }
}

using UnityEngine;
using Xunit;

// Rules that the damage jobs (B3) rest on: Scr_CharacterStats.TakeDmg through the engine stand-in.
public class DamageRuleTests
{
    static Scr_CharacterStats target;
    static GameObject attacker;

    static void Build()
    {
        var go = new GameObject("Target");
        go.AddComponent<Animator>();
        target = go.AddComponent<Scr_CharacterStats>();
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

        attacker.transform.position = new Vector3(0, 0, -2);
        target.TakeDmg(20, string.Empty, attacker);
        Assert.Equal(50, target.currentHealth);
        Assert.Equal("BackDmg", target.animCtrl.state);
    }

    [Fact]
    public void EveryHitCostsAtLeastOne()
    {
        Load();
        target.TakeDmg(2, string.Empty);
        Assert.Equal(99, target.currentHealth);
    }

    [Fact]
    public void DeathAtZeroIsConfirmedAndTheDeadTakeNoDamage()
    {
        Load();
        target.TakeDmg(105, string.Empty);
        Assert.Equal(0, target.currentHealth);
        Assert.Contains("Death", target.animCtrl.triggers);
        Host.Step();
        Assert.True(target.animCtrl.GetCurrentAnimatorStateInfo(0).IsName("Death"));

        target.TakeDmg(50, string.Empty);
        Assert.Equal(0, target.currentHealth);
    }
}

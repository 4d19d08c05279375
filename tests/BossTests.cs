using System;
using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

// The cyclops boss and the rules of the cyclops' flags, through the example's scenes and commands.
public class BossTests
{
    static GameObject player;
    static Scr_CyclopsBossAI ai;

    // The main scene, the player set down before the cave to shorten the walk there.
    static void Play()
    {
        Game.Play();
        player = GameObject.Find("Player");
        ai = Host.FindAny("Cyclops").GetComponent<Scr_CyclopsBossAI>();
        player.transform.position = new Vector3(37.5f, 0, -4);
    }

    // Into the cave, to z -8 between the entrance and the boss's area.
    static void EnterCave()
    {
        Play();
        Game.Run("hold S 2");
    }

    // Frames run until done, for at most seconds.
    static void Until(Func<bool> done, float seconds)
    {
        for (float end = Time.time + seconds; !done() && Time.time < end; )
            Game.Run("wait 0.02");
        Assert.True(done());
    }

    static GameObject[] Traps()
    {
        return Host.SceneObjects.Where(go => go.name == "RockTrap(Clone)").ToArray();
    }

    [Fact]
    public void CaveEntranceWakesTheBossAndHidesTheSky()
    {
        Play();
        GameObject boss = Host.FindAny("Cyclops"), roof = Host.FindAny("CaveRoof"), sun = Host.FindAny("Directional Light");
        AudioSource music = GameObject.Find("CameraPoint").GetComponent<AudioSource>();
        Assert.False(boss.activeSelf);
        Game.Run("hold S 2");
        Assert.True(boss.activeSelf);
        Assert.False(roof.activeSelf);
        Assert.False(sun.activeSelf);
        Assert.Equal("CaveTheme", music.clip.name);
        Assert.True(music.isPlaying);
        Game.Run("hold W 2");
        Assert.False(boss.activeSelf);
        Assert.True(roof.activeSelf);
        Assert.True(sun.activeSelf);
        Assert.Equal("MainTheme", music.clip.name);
    }

    [Fact]
    public void WaitingBossSlamsAndDropsRockTrapsAroundThePlayer()
    {
        EnterCave();
        AudioSource sound = ai.GetComponent<AudioSource>();
        Until(() => sound.isPlaying, 10);
        float raised = Time.time;
        Game.Run("wait 1.9");
        Assert.True(ai.hand.transform.position.y > 3);
        Until(() => Traps().Length > 0, 1);
        Assert.InRange(Time.time - raised, 2, 2.2f);
        float first = Time.time;
        GameObject[] traps = Traps();
        Assert.InRange(traps.Length, 1, 4);
        foreach (GameObject trap in traps)
        {
            Vector3 offset = trap.transform.position - player.transform.position;
            Assert.InRange(trap.transform.position.y, 4.9f, 5);
            Assert.True(new Vector3(offset.x, 0, offset.z).magnitude <= 6);
            Assert.True(trap.GetComponent<Rigidbody>().useGravity);
        }
        Assert.True(ai.GetComponent<Scr_CameraShake>().enabled);
        Assert.False(ai.isAttacking);
        Until(() => Traps().Except(traps).Any(), 20);
        Assert.InRange(Time.time - first, 11.9f, 19.1f);
    }

    [Fact]
    public void InItsAreaTheBossAttacksThePlayer()
    {
        EnterCave();
        AudioSource music = GameObject.Find("CameraPoint").GetComponent<AudioSource>();
        Scr_LittleKnightStats knight = player.GetComponent<Scr_LittleKnightStats>();
        Game.Run("hold S 6.5");   // through the area's edge (z -15) to z -21, against the resting hand
        Assert.False(ai.isWaiting);
        Assert.Same(player, ai.Target);
        Assert.Equal("BossFight", music.clip.name);
        Assert.False(ai.isAttacking);
        Assert.Equal(100, knight.currentHealth);

        Until(() => ai.isAttacking, 9);
        Assert.True(ai.dust.activeSelf || ai.eyeRend.material.color.Equals(ai.eyeAttackColour));
        Until(() => knight.currentHealth < 100, 14);
        Assert.Equal(90, knight.currentHealth);
        Game.Run("hold W 0.5");
        Until(() => !ai.isAttacking, 14);
        Assert.False(ai.dust.activeSelf);
        Assert.Equal(Color.white, ai.eyeRend.material.color);
        Assert.Same(player, ai.Target);

        Game.Run("hold W 3");
        Assert.True(ai.isWaiting);
        Assert.Same(ai.ik, ai.Target);
        Assert.Equal("BossWaiting", music.clip.name);
    }

    // The final sequence: a wave, three slams with rock traps, the sharp rock's fall, then a slam at
    // the player that hits the fallen rock and kills the boss.
    [Fact]
    public void FinalStageEndsWhenTheHandSlamsTheFallenRock()
    {
        EnterCave();
        Scr_CyclopsStats stats = ai.GetComponent<Scr_CyclopsStats>();
        Scr_LittleKnightStats knight = player.GetComponent<Scr_LittleKnightStats>();
        GameObject rock = Host.FindAny("SharpRock");
        // To z -20.5, under the sharp rock and facing the resting hand: each unarmed hit on it costs the boss 5.
        Game.Run("hold S 6.25\npoint 640 0\nwait 0.5\npress Tab\nmouse 0\nmouse 1");
        Assert.Equal(50, stats.currentHealth);
        Game.Run("mouse 0\nmouse 1\nmouse 0\nmouse 1\nmouse 0\nmouse 1\nmouse 0\nmouse 1\nmouse 0\nmouse 1");
        Assert.Equal(0, stats.currentHealth);
        Assert.True(ai.isFinalAttack);
        Assert.True(ai.dust.activeSelf);

        Until(() => !ai.dust.activeSelf, 16);
        var dropped = new HashSet<GameObject>();
        Until(() => { dropped.UnionWith(Traps()); return Host.FindAny("RockIndicator") == null; }, 12);
        Assert.True(dropped.Count >= 3);
        Game.Run("wait 0.1");
        Assert.True(rock.transform.position.y <= 0);
        Assert.False(rock.GetComponent<BoxCollider>().isTrigger);
        Assert.Single(Host.SceneObjects, go => go.name == "CrackPS(Clone)" && go.transform.position.z == -21);
        Assert.Equal(50, knight.currentHealth);

        Game.Run("hold W 2");   // the next slam, at the player, lands on the fallen rock
        Until(() => ai == null, 10);
        Assert.Contains(2000, knight.charactersKilled);
        GameObject boss = Host.FindAny("Cyclops");
        Assert.Null(boss.GetComponent<Scr_CyclopsStats>());
        Assert.True(boss.GetComponent<Scr_CameraShake>().enabled);
        Assert.True(Host.FindAny("Rocks").activeSelf);
        Assert.True(player.GetComponent<Rigidbody>().velocity.z > 10);
    }

    // The final stage begun during an attack-phase wave: that wave sweeps on at its pace as the
    // stage's wave, then the first slam drops rocks.
    [Fact]
    public void AFinalStageBegunDuringAWaveLetsThatWaveFinish()
    {
        EnterCave();
        Game.Run("hold S 6.5");
        Until(() => ai.dust.activeSelf, 40);
        float began = Time.time;
        ai.GetComponent<Scr_CyclopsStats>().TakeDmg(100, string.Empty, player);
        Until(() => !ai.dust.activeSelf, 16);
        Assert.InRange(Time.time - began, 12, 14);
        Until(() => Traps().Length > 0, 4);
    }

    [Fact]
    public void CameraShakeJittersThenPutsTheCameraBack()
    {
        EnterCave();
        Scr_CameraShake shake = ai.GetComponent<Scr_CameraShake>();
        Transform cam = shake.camTransform;
        Until(() => shake.enabled, 12);
        Vector3 start = cam.localPosition;
        float began = Time.time;
        bool moved = false;
        while (shake.enabled && Time.time < began + 3)
        {
            Game.Run("wait 0.02");
            moved |= cam.localPosition != start;
            Assert.True((cam.localPosition - start).magnitude <= shake.shakeAmount + 1e-4f);
        }
        Assert.True(moved);
        Assert.False(shake.enabled);
        float lasted = Time.time - began;
        Assert.True(Math.Abs(lasted - 1) < 0.05f || Math.Abs(lasted - 2) < 0.05f);
        Assert.True(cam.localPosition == start);
    }

    // The hand parts hand damage to the boss (a part without boss stats removes its own); at 0 health
    // the boss turns to its final stage and stays, which waits while the player is outside the area.
    [Fact]
    public void BossFlagsRouteDamageAndHoldTheFinalStageWhileWaiting()
    {
        EnterCave();
        Scr_CyclopsStats stats = ai.GetComponent<Scr_CyclopsStats>();
        Scr_CyclopsPartsStats forearm = Host.FindAny("Forearm").GetComponent<Scr_CyclopsPartsStats>();
        Assert.True(ai.isWaiting);
        Assert.Same(ai.ik, ai.Target);
        forearm.TakeDmg(7, string.Empty, player);
        Assert.Equal(53, stats.currentHealth);
        Assert.Equal(60, forearm.currentHealth);
        forearm.scrStats = null;
        forearm.TakeDmg(7, string.Empty, player);
        Game.Run("wait 0.02");
        Assert.Null(Host.FindAny("Forearm").GetComponent<Scr_CyclopsPartsStats>());
        Assert.Equal(53, stats.currentHealth);

        stats.TakeDmg(53, string.Empty, player);
        Assert.True(ai.isFinalAttack);
        Game.Run("wait 1");
        Assert.True(ai.enabled && ai.gameObject.activeSelf);
        Assert.False(ai.isAttacking);
        Assert.False(ai.dust.activeSelf);
        Game.Run("hold S 4");
        Assert.False(ai.isWaiting);
        Assert.True(ai.isAttacking);
        Assert.True(ai.dust.activeSelf);
    }
}

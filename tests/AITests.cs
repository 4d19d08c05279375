/*
 * Each test plays the game afresh, then drives it with Game.Run scripts of waits, key presses,
 * clicks, mouse buttons and pointer moves. Between scripts it teleports the player with Place or
 * reads and writes component fields directly, then checks the AI's state, animator, stats and
 * transforms. xUnit builds a new instance for each test, so the constructor and Dispose run once
 * around every test. Host.Errors is emptied first, and any error the host records during the run
 * fails the test at Dispose. Times in the comments below are the sum of the waits since Game.Play.
 */
using System;
using System.Linq;
using System.Reflection;
using AI_NPC;
using Example;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

// Enemy and NPC AI, the skeleton, the AI inventory, NPC stats, bubble speech, the follower; the state
// rules of the enemy and the bubble, grouped. The sword skeleton waits at P1 (16, 25) from 2 s to 10 s facing west, and
// 2 from the staff skeleton at P2 from 14 s to 22 s.
public class AITests : IDisposable
{
    /// <summary>
    /// Looked up by name after Game.Play has loaded the scene; Place and most assertions act on it.
    /// </summary>
    readonly GameObject player;

    public AITests()
    {
        // The errors are cleared before Game.Play, so errors raised while the game starts up still
        // fail the test, while a previous test's errors do not.
        Host.Errors.Clear();
        Game.Play();
        player = GameObject.Find("Player");
    }

    public void Dispose()
    {
        // Runs after the test body, so even a passing test fails if the host logged an error, such
        // as a listener exception caught inside UnityEvent.Invoke.
        Assert.Empty(Host.Errors);
    }

    // Shortens a walk: the player stands at x, z.
    void Place(float x, float z)
    {
        // Moves the player straight to the spot with y set to 0, instead of walking there through
        // input.
        player.transform.position = new Vector3(x, 0, z);
    }

    static T Get<T>(string name)
    {
        // Looks up the object by name each time, so the object must exist in the loaded scene.
        return GameObject.Find(name).GetComponent<T>();
    }

    // The bubble's turn comes now rather than in a minute or more.
    static void SpeakNow(Scr_BubbleSpeech bubble)
    {
        // The value must be boxed as a float (0f): FieldInfo.SetValue throws ArgumentException if
        // a boxed int is given for a float field.
        typeof(Scr_BubbleSpeech).GetField("counter", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(bubble, 0f);
    }

    static bool On<T>(Component c) where T : Component
    {
        Component x = c.GetComponent<T>();
        // A component that is not a Behaviour is cast to Collider. So a missing component, or a T
        // that is neither type, throws here (null reference or invalid cast) rather than reading
        // as off.
        return x is Behaviour b ? b.enabled : ((Collider)x).enabled;
    }

    [Fact]
    public void AnEnemyDetectsThePlayerChasesAndStrikesUntilItDies()
    {
        CharacterAI skeleton = Get<CharacterAI>("SwordSkeleton");
        Scr_LittleKnightStats stats = player.GetComponent<Scr_LittleKnightStats>();
        Game.Run("wait 3");
        // At t = 3 the sword skeleton waits at P1 facing west; this spot is 2.5 west of it,
        // straight in front.
        Place(13.5f, 25);
        Game.Run("wait 0.5");
        Assert.Same(player, skeleton.attacker);
        Game.Run("wait 1.5");
        // By t = 5 it has closed to within 1 of the player and already taken some of its health.
        Assert.True(Vector3.Distance(skeleton.transform.position, player.transform.position) < 1);
        Assert.True(stats.currentHealth < 100);
        // At t = 17 the player's stats component is off, and the skeleton has dropped its target
        // and patrols again.
        Game.Run("wait 12");
        Assert.False(stats.enabled);
        Assert.Equal(NPCState.PATROLING, skeleton.characterState);
        Assert.Null(skeleton.attacker);
    }

    [Fact]
    public void ASkeletonRisesThreeTimesAndItsLastDeathCreditsThePlayerAndDropsItsItems()
    {
        Scr_SkeletonStats skeleton = Get<Scr_SkeletonStats>("SwordSkeleton");
        GameObject sword = skeleton.GetComponent<Scr_AI_Inventory>().rightHandItem;
        Place(-2, 2.4f);
        Game.Run("press F\npress Tab\nwait 2");
        // Places the player 0.8 south of P1 just before t = 3, when the sword skeleton is waiting
        // there.
        Place(16, 24.2f);
        Game.Run("wait 1");
        for (int death = 1; death <= 3; death++)
        {
            Game.Run("mouse 0");
            // Each strike takes the health straight to 0, and the collider, the agent and the
            // enemy AI go off together.
            Assert.Equal(0, skeleton.currentHealth);
            Assert.False(On<BoxCollider>(skeleton) || On<NavMeshAgent>(skeleton) || On<Scr_AI_Enemy>(skeleton));
            Game.Run("wait 5.9");
            Assert.False(skeleton.enabled);
            Game.Run("wait 0.2");
            // The rise falls between 5.9 s and 6.1 s after each death: health comes back at 10 and
            // all three parts go on again.
            Assert.Equal(10, skeleton.currentHealth);
            Assert.True(On<BoxCollider>(skeleton) && On<NavMeshAgent>(skeleton) && On<Scr_AI_Enemy>(skeleton));
        }
        // None of the three risings counts as a kill.
        Assert.Empty(player.GetComponent<Scr_LittleKnightStats>().charactersKilled);
        Game.Run("mouse 0\nwait 7");
        Assert.Equal(0, skeleton.currentHealth);
        // Only the fourth death credits the player, with one entry in its kill list.
        Assert.Equal(new[] { 1000 }, player.GetComponent<Scr_LittleKnightStats>().charactersKilled);
        Assert.Null(sword.transform.parent);
        // The dropped sword is unparented and becomes a free physics body: collider on, gravity
        // on, not kinematic.
        Assert.True(On<BoxCollider>(sword.transform) && sword.GetComponent<Rigidbody>().useGravity && !sword.GetComponent<Rigidbody>().isKinematic);
    }

    [Fact]
    public void ListedItemsAreSpawnedIntoTheHandsAndArmourAddsDefence()
    {
        Scr_AI_Inventory sword = Get<Scr_AI_Inventory>("SwordSkeleton"), staff = Get<Scr_AI_Inventory>("StaffSkeleton");
        Scr_AI_Inventory worker = Get<Scr_AI_Inventory>("Worker");
        // A listed weapon is parented to its hand holder, and the animator's armed bool for that
        // hand is set.
        Assert.Same(sword.rightHandHolder.transform, sword.rightHandItem.transform.parent);
        Assert.True(sword.GetComponent<Animator>().GetBool("RightHandArmed"));
        Assert.Null(sword.leftHandItem);
        Assert.Null(staff.rightHandItem);
        Assert.Same(staff.leftHandHolder.transform, staff.leftHandItem.transform.parent);
        Assert.True(staff.GetComponent<Animator>().GetBool("LeftHandArmed"));
        // The helmet hangs from the worker's own transform, not from a holder, and lifts its
        // defence to 2.
        Assert.Same(worker.transform, worker.helmetItem.transform.parent);
        Assert.Equal(2, worker.GetComponent<Scr_NPCStats>().def.GetValue());
    }

    [Fact]
    public void AWorkerRelaxesWorksAtEachObjectInTurnAndGoesHome()
    {
        Scr_AI_NPC worker = Get<Scr_AI_NPC>("Worker");
        Animator anim = worker.GetComponent<Animator>();
        Scr_NPC_Interactable_Obj anvil = Get<Scr_NPC_Interactable_Obj>("Anvil"), dummy = Get<Scr_NPC_Interactable_Obj>("TrainingDummy");
        Game.Run("wait 9.9");
        // At t = 9.9 the worker is still relaxing; by t = 11.4 it is at the anvil's NPC spot,
        // working, in the "Approach" state.
        Assert.Equal(NPCState.RELAXING, worker.characterState);
        Game.Run("wait 1.5");
        Assert.Equal(NPCState.WORKING, worker.characterState);
        Assert.Equal(anvil.npcPosition.position, worker.transform.position);
        Assert.Equal("Approach", anim.state);
        Assert.True(anim.GetBool("IsHammering") && anvil.isInUse);

        // Talking stops the work; it goes on after.
        Place(-10, 10.4f);
        // This spot is near the worker, so F opens the talk; the hammering stops and the anvil is
        // freed at once, with no wait between.
        Game.Run("press F");
        Assert.False(anim.GetBool("IsHammering") || anvil.isInUse);
        // Two clicks on Next end the talk; 0.1 s later the worker is hammering and holds the anvil
        // again.
        Game.Run("click Next\nclick Next\nwait 0.1");
        Assert.True(anim.GetBool("IsHammering") && anvil.isInUse);

        Game.Run("wait 22");
        // After 22 s more it has moved on to the training dummy and freed the anvil, and its
        // training has cost the dummy health.
        Assert.Equal(dummy.npcPosition.position, worker.transform.position);
        Assert.True(anim.GetBool("IsTraining") && dummy.isInUse && !anvil.isInUse);
        Assert.True(Get<Scr_TrainDummyStats>("TrainingDummy").currentHealth < 100);
        Game.Run("wait 20");
        Assert.Equal(NPCState.RELAXING, worker.characterState);
        Assert.False(anim.GetBool("IsTraining") || dummy.isInUse);
        Game.Run("wait 3");
        // The round ends 20 s later with every object freed, and 3 s after that the worker stands
        // on its relaxing spot.
        Assert.Equal(worker.relaxingSpot, worker.transform.position);

        // An attack stops the work too, and the worker strikes back bare-handed.
        Game.Run("wait 8.5");
        // 8.5 s later a new round has taken the anvil again before the player strikes.
        Assert.True(anvil.isInUse);
        Place(-10, 10.4f);
        Game.Run("press Tab\nmouse 0\nwait 1");
        Assert.False(anim.GetBool("IsHammering") || anvil.isInUse);
        Assert.Same(player, worker.attacker);
        Assert.True(player.GetComponent<Scr_LittleKnightStats>().currentHealth < 100);
    }

    // The anvil taken by another character: the worker relaxes on; an attack on its way, in a talk or not, frees the anvil.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void AWorkerWaitsForATakenObjectAndAnAttackOnTheWayFreesIt(bool talking)
    {
        Scr_AI_NPC worker = Get<Scr_AI_NPC>("Worker");
        Scr_NPC_Interactable_Obj anvil = Get<Scr_NPC_Interactable_Obj>("Anvil");
        // Marking the anvil taken before the first round keeps the worker relaxing at t = 10.5.
        anvil.isInUse = true;
        Game.Run("wait 10.5");
        Assert.Equal(NPCState.RELAXING, worker.characterState);
        anvil.isInUse = false;
        Game.Run("wait 10");
        Assert.Equal(NPCState.WORKING, worker.characterState);
        // Once the anvil is free it is taken again at once, while the worker is still on its way
        // and not yet on the NPC spot.
        Assert.True(anvil.isInUse && worker.transform.position != anvil.npcPosition.position);
        if (talking)
        {
            // Stands 0.6 south of the worker so that F starts the talk.
            Place(worker.transform.position.x, worker.transform.position.z - 0.6f);
            Game.Run("press F");
            Assert.Equal(NPCState.TALKINGWITHPLAYER, worker.characterState);
        }
        // TakeDmg is called with no Game.Run after it, so the anvil must be freed within this
        // call, whether or not the worker is talking.
        worker.GetComponent<Scr_NPCStats>().TakeDmg(1, string.Empty, player);
        Assert.False(anvil.isInUse);
    }

    [Fact]
    public void AnImmortalNpcIsRestoredAndAMortalOneDies()
    {
        Scr_NPCStats trader = Get<Scr_NPCStats>("Trader"), worker = Get<Scr_NPCStats>("Worker");
        GameObject helmet = worker.GetComponent<Scr_AI_Inventory>().helmetItem;
        Place(-2, 2.4f);
        Game.Run("press F\npress Tab\nwait 1");
        Place(0, 7.3f);
        // Nine strikes 0.6 s apart leave the trader 10 health; the tenth, which would kill it,
        // restores it to 100 and leaves its stats and AI on.
        Game.Run(string.Concat(Enumerable.Repeat("mouse 0\nwait 0.6\n", 9)));
        Assert.Equal(10, trader.currentHealth);
        Assert.Same(player, trader.GetComponent<CharacterAI>().attacker);
        Game.Run("mouse 0");
        Assert.Equal(100, trader.currentHealth);
        Assert.True(trader.enabled && On<CharacterAI>(trader));

        // Killed by a skeleton: no credit for the player.
        worker.TakeDmg(100, string.Empty, GameObject.Find("SwordSkeleton"));
        // 0.1 s after the killing damage, the stats, AI and capsule are off and the NavMeshAgent
        // has been removed, not just disabled.
        Game.Run("wait 0.1");
        Assert.False(worker.enabled || On<CharacterAI>(worker) || On<CapsuleCollider>(worker));
        Assert.Null(worker.GetComponent<NavMeshAgent>());
        Assert.Null(helmet.transform.parent);
        Assert.True(On<BoxCollider>(helmet.transform) && !helmet.GetComponent<Rigidbody>().isKinematic);
        // The killer passed to TakeDmg is the skeleton, so the player's kill list stays empty.
        Assert.Empty(player.GetComponent<Scr_LittleKnightStats>().charactersKilled);
    }

    [Fact]
    public void TheBubbleShowsALineFacingTheCameraHidesAfter6sAndIsOffInAFight()
    {
        Scr_BubbleSpeech bubble = Get<Scr_BubbleSpeech>("Trader");
        GameObject canvas = bubble.canvas;
        Game.Run("wait 0.5");
        Assert.False(canvas.activeSelf);
        SpeakNow(bubble);
        Game.Run("wait 0.5");
        // The line shown is read from the Text two children below the canvas and must be one of
        // the bubble's dialogues.
        Assert.Contains(canvas.transform.GetChild(0).GetChild(0).GetComponent<Text>().text, bubble.dialogues);
        Vector3 away = (canvas.transform.position - Camera.main.transform.position).normalized;
        // The canvas faces the same way as the line from the camera to the canvas, to within 0.01,
        // so its front is turned to the camera.
        Assert.True(Vector3.Distance(away, canvas.transform.forward) < 0.01f);
        Game.Run("wait 5");
        Assert.True(canvas.activeSelf);
        Game.Run("wait 1");
        // Spoken at t = 0.5, the bubble is still up at t = 6 and gone by t = 7.
        Assert.False(canvas.activeSelf);

        Place(0, 7.3f);
        Game.Run("press Tab\nmouse 0");
        SpeakNow(bubble);
        Game.Run("wait 1");
        // Once the trader is in a fight, the bubble is disabled and stays hidden even when its
        // turn is forced.
        Assert.False(bubble.enabled || canvas.activeSelf);

        // When the trader gives up the chase, over 25 from home, the bubble speaks again.
        for (float z = 17; z < 45; z += 9)
        {
            Place(0, z);
            Game.Run("wait 3");
        }
        // Moves the player far away; within 10 s the trader gives up the chase and the bubble is
        // enabled again.
        Place(-60, -60);
        Game.Run("wait 10");
        SpeakNow(bubble);
        Game.Run("wait 1");
        Assert.True(bubble.enabled && canvas.activeSelf);
    }

    [Fact]
    public void ATutorialBubbleHidesAfter12sAndAStillOneStays()
    {
        Scr_BubbleSpeech bubble = Get<Scr_BubbleSpeech>("Trader");
        bubble.tutorial = true;
        SpeakNow(bubble);
        Game.Run("wait 11.5");
        Assert.True(bubble.canvas.activeSelf);
        Game.Run("wait 1");
        // A tutorial line is still up 11.5 s after it is forced and gone by 12.5 s.
        Assert.False(bubble.canvas.activeSelf);
        bubble.tutorial = false;
        bubble.still = true;
        SpeakNow(bubble);
        Game.Run("wait 20");
        // A still bubble is still showing 20 s after its line was forced.
        Assert.True(bubble.canvas.activeSelf);
    }

    [Fact]
    public void TheFollowerHeadsForThePlayerEveryPhysicsStep()
    {
        NavMeshAgent follower = Get<NavMeshAgent>("Follower");
        Game.Run("hold D 1\nwait 0.1");
        // The player ends on (2, 0, 0), and the follower's destination equals that position
        // exactly, so it was set after the player's last move.
        Assert.True(Vector3.Distance(new Vector3(2, 0, 0), player.transform.position) < 0.01f);
        Assert.Equal(player.transform.position, follower.destination);
        Assert.True(Vector3.Distance(player.transform.position, follower.transform.position) < 0.01f);
    }

    [Fact]
    public void EnemyPatrolWaitsAtEachPointAndAChaseEndsBeyondTheLostRange()
    {
        CharacterAI skeleton = Get<CharacterAI>("SwordSkeleton");
        // The skeleton's relaxing spot is (20, 0, 25), which is not P1.
        Assert.Equal(new Vector3(20, 0, 25), skeleton.relaxingSpot);
        Game.Run("wait 9.5");
        Assert.Equal(NPCState.PATROLING, skeleton.characterState);
        Assert.Equal(new Vector3(16, 0, 25), skeleton.transform.position);
        Game.Run("wait 1");
        // By t = 10.5 it has left P1 and heads for the next patrol point, (24, 0, 25).
        Assert.Equal(new Vector3(24, 0, 25), skeleton.GetComponent<NavMeshAgent>().destination);
        // Places the player on the patrol path, between the skeleton and its next point.
        Place(21.5f, 25);
        Game.Run("wait 0.4");
        Assert.Equal(NPCState.ATTACKING, skeleton.characterState);
        // Holding D with LeftShift down for 6 s carries the player toward +x, beyond the lost
        // range, and the state turns LOSTTARGET.
        Game.Run("down LeftShift\nhold D 6\nup LeftShift");
        Assert.Equal(NPCState.LOSTTARGET, skeleton.characterState);
        Game.Run("wait 8.5");
        Assert.Null(skeleton.attacker);
        Assert.Equal(NPCState.PATROLING, skeleton.characterState);
        // 8.5 s later the skeleton has let go of the player and patrols again, and the player has
        // lost no health.
        Assert.Equal(100, player.GetComponent<Scr_LittleKnightStats>().currentHealth);
    }

    // Beside the staff skeleton and out of the sword skeleton's sight, the player strikes east.
    [Fact]
    public void AnAttackedEnemyAlertsItsFriendAndShootsFromRange()
    {
        CharacterAI staff = Get<CharacterAI>("StaffSkeleton"), sword = Get<CharacterAI>("SwordSkeleton");
        // At t = 14.5 the staff skeleton is at P2, while the sword skeleton is out of sight of the
        // spot used next.
        Game.Run("wait 14.5");
        Place(23, 27);
        Game.Run("point 1200 360\nwait 1");
        // A second of pointing alone does not draw the sword skeleton.
        Assert.Equal(NPCState.PATROLING, sword.characterState);
        Game.Run("press Tab\nmouse 0\nwait 0.2");
        Assert.True(staff.GetComponent<Scr_CharacterStats>().currentHealth < 10);
        // A single strike on the staff skeleton makes the sword skeleton take the player as its
        // target too, within 0.2 s.
        Assert.Same(player, sword.attacker);
        Assert.Equal(NPCState.ATTACKING, sword.characterState);
        ProjectileSpell fireball = GameObject.Find("Fireball(Clone)").GetComponent<ProjectileSpell>();
        Assert.Same(staff.gameObject, fireball.instantiator);
        // The fireball was spawned by the staff skeleton and flies along -x, back toward the
        // player who struck it from the west.
        Assert.True(Vector3.Distance(fireball.transform.forward, Vector3.left) < 0.01f);
    }

    [Fact]
    public void ACowardHidesAtItsSafeSpotThenRelaxes()
    {
        CharacterAI coward = Get<CharacterAI>("Coward");
        Place(-4, -8.8f);
        Game.Run("press Tab\nmouse 0\nwait 3");
        // Three seconds after the strike, the coward stands on its safe spot in the "CowardHide"
        // state.
        Assert.Equal(coward.safeSpot.position, coward.transform.position);
        Assert.Equal("CowardHide", coward.GetComponent<Animator>().state);
        Game.Run("wait 18.5");
        Assert.Equal(NPCState.ATTACKED, coward.characterState);
        Game.Run("wait 2");
        // It still counts as attacked 21.5 s after the strike and relaxes by 23.5 s, with the
        // animator in "BackToNormal".
        Assert.Equal(NPCState.RELAXING, coward.characterState);
        Assert.Equal("BackToNormal", coward.GetComponent<Animator>().state);
        Game.Run("wait 3");
        // 3 s later it is back on its relaxing spot.
        Assert.Equal(coward.relaxingSpot, coward.transform.position);
    }
}

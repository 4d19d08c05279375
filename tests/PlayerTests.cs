/*
 * Drives the player in the main scene through Game.Run command scripts (key downs and ups,
 * presses, holds, waits, pointer moves and clicks) and checks position, stamina, mana, animator
 * parameters, health and UI against expected numbers. Each test calls Play first: it starts the
 * game and caches the player, its controller, its Scr_PlayerAnimator, its stats and the Animator
 * on its first child, and everything else here reads those fields. At shortens walks by
 * teleporting the player and then running a short wait. Printed returns the console text written
 * while commands run.
 */
using System;
using System.IO;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The player's jobs, run from the start with typed commands.
public class PlayerTests
{
    GameObject player;
    Scr_PlayerCtrl ctrl;
    Scr_PlayerAnimator animator;
    Scr_LittleKnightStats stats;
    /// <summary>
    /// anim is the Unity Animator on the player's first child, the object the first test calls the
    /// mesh; animator is the player's own Scr_PlayerAnimator component, a different object.
    /// </summary>
    Animator anim;

    /// <summary>
    /// xUnit builds a new instance for every test, so these fields are null until Play runs, and
    /// every helper and assertion below dereferences them.
    /// </summary>
    void Play()
    {
        Game.Play();
        player = GameObject.Find("Player");
        ctrl = player.GetComponent<Scr_PlayerCtrl>();
        animator = player.GetComponent<Scr_PlayerAnimator>();
        stats = player.GetComponent<Scr_LittleKnightStats>();
        anim = player.transform.GetChild(0).GetComponent<Animator>();
    }

    // Moves the player next to something, instead of walking there.
    void At(float x, float z)
    {
        // Y is set to 0, the ground height that the jump checks measure landing against.
        player.transform.position = new Vector3(x, 0, z);
        Game.Run("wait 0.1");
    }

    /// <summary>
    /// Console.Out is swapped for a StringWriter while the commands run, and everything written is
    /// returned. The finally restores the previous writer even when Game.Run throws, so later
    /// output still reaches the real console.
    /// </summary>
    static string Printed(string commands)
    {
        TextWriter console = Console.Out;
        var printed = new StringWriter();
        Console.SetOut(printed);
        try
        {
            Game.Run(commands);
        }
        finally
        {
            Console.SetOut(console);
        }
        return printed.ToString();
    }

    /// <summary>
    /// The speeds follow from the positions. One second of W covers 2 units. One more second with
    /// LeftShift ends at z 6, so running covers 4 units a second. That sprint takes stamina to 90,
    /// and the slider shows stamina divided by 100. A second at rest then returns 3 stamina and 3
    /// mana.
    /// </summary>
    [Fact]
    public void WalkRunJumpTurnAndAimTheMesh()
    {
        Play();
        Transform mesh = player.transform.GetChild(0);
        Game.Run("down W\nwait 1");
        // The third argument is a count of decimal places, so any z that rounds to 2.0 at one
        // decimal passes.
        Assert.Equal(2f, player.transform.position.z, 1);
        // With the mesh unturned, W sets VelocityY to 1.
        Assert.Equal(1f, anim.GetFloat("VelocityY"));
        Game.Run("down LeftShift\nwait 1\nup LeftShift\nup W");
        Assert.Equal(6f, player.transform.position.z, 1);
        Assert.Equal(90f, ctrl.stamina, 0);
        Assert.Equal(0.9f, ctrl.staminaSlider.value, 2);
        ctrl.mana = 50; // as after a spell
        Game.Run("wait 1");
        Assert.Equal(93f, ctrl.stamina, 0);
        Assert.Equal(53f, ctrl.mana, 0);
        Assert.Equal(0.53f, ctrl.manaSlider.value, 2);

        // Landed again 0.8 s after the jump, the second press is within the 1 s wait.
        Game.Run("press Space\nwait 0.2");
        Assert.True(player.transform.position.y > 0.3f);
        Game.Run("wait 0.6\npress Space\nwait 0.1");
        Assert.Equal(0f, player.transform.position.y, 2);
        // This press comes 1.1 s after the first (0.2 + 0.6 + 0.1 + 0.2), outside the 1 s wait,
        // and it lifts the player again.
        Game.Run("wait 0.2\npress Space\nwait 0.1");
        Assert.True(player.transform.position.y > 0.2f);

        // The pointer at the right of the screen: the mesh turns east, and W becomes VelocityX -1.
        Game.Run("wait 1\npoint 1280 200\nwait 1");
        Assert.InRange(mesh.localEulerAngles.y, 85f, 100f);
        // With the mesh at about 90 degrees, W gives VelocityX -1 and VelocityY 0. The animator
        // parameters follow the mesh's facing, not the world axes.
        Game.Run("down W\nwait 0.05\nup W");
        Assert.Equal(-1f, anim.GetFloat("VelocityX"));
        Assert.Equal(0f, anim.GetFloat("VelocityY"));

        // One second of Q leaves both the player and the CameraPoint at yaw 210, so Q turns the
        // body and the camera rig together.
        Game.Run("hold Q 1");
        Assert.Equal(210f, player.transform.eulerAngles.y, 0);
        Assert.Equal(210f, GameObject.Find("CameraPoint").transform.eulerAngles.y, 0);
    }

    // Scr_PlayerAnimator's third band starts at 225: a mesh at yaw 235 maps W sideways, not backward.
    [Fact]
    public void AMeshTurnedTo235MapsForwardInputSideways()
    {
        Play();
        // After 1 s toward this pointer position, the mesh's local yaw lies between 230 and 240.
        Game.Run("point 445 139\nwait 1");
        Assert.InRange(player.transform.GetChild(0).localEulerAngles.y, 230f, 240f);
        Game.Run("down W\nwait 0.05");
        // Here W gives VelocityX +1, against -1 at yaw 90 in the first test, so the two bands send
        // forward input to opposite sides.
        Assert.Equal(1f, anim.GetFloat("VelocityX"));
        Assert.Equal(0f, anim.GetFloat("VelocityY"));
    }

    /// <summary>
    /// Tab sets both the component's isFightState and the Animator's IsFightState. At (0, 7) two
    /// clicks in a row land one hit only: the trader loses 5 and strengthProcess gains 0.01. After
    /// a 0.6 s wait the next click takes another 5 (95 to 90).
    /// </summary>
    [Fact]
    public void TheFightStanceAndAnUnarmedHitOnTheTrader()
    {
        Play();
        Scr_CharacterStats trader = GameObject.Find("Trader").GetComponent<Scr_CharacterStats>();
        Game.Run("press Tab");
        Assert.True(animator.isFightState);
        Assert.True(anim.GetBool("IsFightState"));

        At(0, 7);
        Game.Run("mouse 0\nmouse 0");
        Assert.Contains("RightHandAttack", anim.triggers);
        Assert.Equal(95, trader.currentHealth);
        Assert.Equal(0.01f, stats.strengthProcess, 4);
        Game.Run("wait 0.6\nmouse 0");
        Assert.Equal(90, trader.currentHealth);

        // Out of the stance a click only enters it.
        Game.Run("press Tab\nwait 0.6\nmouse 0");
        Assert.True(animator.isFightState);
        Assert.Equal(90, trader.currentHealth);
    }

    [Fact]
    public void AShieldBlocksTheWorkersHitsFromTheFront()
    {
        Play();
        At(-4, 2.6f);
        Game.Run("press F\nwait 1");
        // F at (-4, 2.6) picks up the shield, the same spot as the second pickup in the weight
        // test.
        Assert.True(animator.hasShield);

        // The worker's first answer comes before the block (5 less the shield's 3); backing off while
        // blocking keeps the worker in front, and each of its hits costs 10 stamina.
        At(-8, 7);
        Game.Run("press Tab\nmouse 0");
        Assert.Equal(98, stats.currentHealth);
        Game.Run("down S\nmouse 1 2\nup S");
        Assert.Equal(98, stats.currentHealth);
        // 80 is two blocked hits at 10 each, starting from the full stamina the start test shows.
        Assert.Equal(80f, ctrl.stamina);
        // Once the input sequence ends, isBlocking is false again, and one more second without a
        // block lets the worker's hits through.
        Assert.False(ctrl.isBlocking);
        Game.Run("wait 1");
        Assert.True(stats.currentHealth < 98);
    }

    [Fact]
    public void SavingAtTheBedHealsRaisesStrengthAndEndsWithAnAttackerNear()
    {
        Play();
        stats.currentHealth = 70; // hurt, and trained enough for a strength point
        stats.strengthProcess = 1;
        At(-15.2f, 1);
        Game.Run("press F");
        // F at the bed moves the player onto SleepPoint, disables the controller and sets
        // BedStatus.
        Assert.Equal(GameObject.Find("SleepPoint").transform.position, player.transform.position);
        Assert.False(ctrl.enabled);
        Assert.True(anim.GetBool("BedStatus"));
        Game.Run("wait 1.1");
        // Healing is gradual: 70 becomes 80 after 1.1 s, and by 3.1 s health has reached 100.
        Assert.Equal(80, stats.currentHealth);
        Game.Run("wait 2");
        Assert.Equal(100, stats.currentHealth);
        // A strengthProcess of 1 becomes one strength point: strength reads 11, atk's base value
        // reads 6, the StrengthTxt label shows 11, and strengthProcess is back to 0.
        Assert.Equal(11, stats.strength);
        Assert.Equal(6, stats.atk.GetBaseValue());
        Assert.Equal(0, stats.strengthProcess);
        Assert.Equal("11", GameObject.Find("StrengthTxt").GetComponent<Text>().text);
        // The controller is still off 6.9 s after F (1.1 + 2 + 3.8) and is on again by 7.2 s, when
        // BedStatus is cleared too.
        Game.Run("wait 3.8");
        Assert.False(ctrl.enabled);
        Game.Run("wait 0.3");
        Assert.True(ctrl.enabled);
        Assert.False(anim.GetBool("BedStatus"));

        // Hit the worker, then go back to the bed: it follows, and the save ends at once.
        At(-8, 7);
        Game.Run("press Tab\nmouse 0");
        At(-15.2f, 1);
        // With the worker following, F still moves the player onto SleepPoint, but the controller
        // stays on, BedStatus stays false and no Scr_HealingEffect is added.
        Game.Run("wait 2\npress F");
        Assert.Equal(GameObject.Find("SleepPoint").transform.position, player.transform.position);
        Assert.True(ctrl.enabled);
        Assert.False(anim.GetBool("BedStatus"));
        Assert.Null(player.GetComponent<Scr_HealingEffect>());
    }

    [Fact]
    public void PickingUpAddsWeightUpToOverweight()
    {
        Play();
        Image fill = GameObject.Find("WeigthFill").GetComponent<Image>();
        foreach (float x in new[] { -6f, -4f, -2f })
        {
            // Three pickups at x -6, -4 and -2 bring the weight to 9, which leaves moveSpeed at 1
            // and the fill white.
            At(x, 2.6f);
            Game.Run("press F\nwait 1");
        }
        Assert.Equal(1f, ctrl.moveSpeed);
        Assert.Equal(Color.white, fill.color);
        // The fill and label show the weight: 9 reads as 0.9 and "9".
        Assert.Equal(0.9f, fill.fillAmount, 3);
        Assert.Equal("9", GameObject.Find("WeigthTxt").GetComponent<Text>().text);
        Assert.Equal(10, stats.atk.GetValue());
        Assert.Equal(7, stats.def.GetValue());

        At(6, 2.6f);
        Game.Run("press F\nwait 1");
        Assert.Single(player.GetComponent<Scr_Inventory>().InventoryItems);
        // The fourth pickup raises the weight to 10. At that point moveSpeed drops from 1 to 0,
        // the fill turns red, and the Animator's OverweigthStatus is set. InventoryItems holds one
        // entry after the four pickups.
        Assert.Equal(0f, ctrl.moveSpeed);
        Assert.Equal(Color.red, fill.color);
        Assert.True(anim.GetBool("OverweigthStatus"));
        Assert.Equal("10", GameObject.Find("WeigthTxt").GetComponent<Text>().text);
    }

    [Fact]
    public void DeathBringsTheSoulAndTheReaperEndsTheGame()
    {
        Play();
        stats.currentHealth = 5; // one hit from death
        At(-8, 7);
        // The worker's answer brings health from 5 to 0. The death disables the player's
        // BoxCollider, its controller and its Scr_PlayerAnimator.
        Game.Run("press Tab\nmouse 0\nwait 1");
        Assert.Equal(0, stats.currentHealth);
        Assert.False(player.GetComponent<BoxCollider>().enabled);
        Assert.False(ctrl.enabled);
        Assert.False(animator.enabled);
        GameObject soul = GameObject.FindGameObjectWithTag("PlayerSoul");
        Assert.NotNull(soul);
        Vector3 at = soul.transform.position;
        Assert.Equal(player.transform.position, at);
        // The set is laid out around the soul's spot: hell doors 3 along +z, heaven doors 3 along
        // -z, and the reaper 3 along +x.
        Assert.Equal(at + new Vector3(0, 0, 3), GameObject.Find("HellDoors(Clone)").transform.position);
        Assert.Equal(at - new Vector3(0, 0, 3), GameObject.Find("HeavenDoors(Clone)").transform.position);
        Assert.Equal(at + new Vector3(3, 0, 0), GameObject.Find("Reaper(Clone)").transform.position);

        Scr_PlayerSoulCtrl soulCtrl = soul.GetComponent<Scr_PlayerSoulCtrl>();
        Assert.False(soulCtrl.enabled);
        // The soul's controller is off right after the death and on 2.1 s later.
        Game.Run("wait 2.1");
        Assert.True(soulCtrl.enabled);
        // The soul's F and left click only print messages, so Printed captures the console to
        // check them.
        string printed = Printed("press F\nmouse 0\nmouse 0");
        Assert.Contains("Soul tries to interact", printed);
        Assert.Contains("Soul tries to attack", printed);
        // One second of A carries the soul more than 1.5 west of where it appeared, and the
        // CameraPoint follows it more than 1 west.
        Game.Run("hold A 1\nwait 1");
        Assert.True(soul.transform.position.x < at.x - 1.5f);
        Assert.True(GameObject.Find("CameraPoint").transform.position.x < at.x - 1);

        Game.Run("wait 6");
        // A destroyed Unity object compares equal to null through its overloaded ==, while the
        // reference itself stays set. This is why the check uses == rather than Assert.Null.
        Assert.True(soul == null);
        Animator reaper = GameObject.Find("Reaper(Clone)").GetComponent<Animator>();
        Assert.Contains("Attack", reaper.triggers);
        Image gameOver = GameObject.Find("Canvas").GetComponent<CanvasManager>().gameOverPanel;
        Game.Run("wait 4");
        // The panel is read before the wait. Four seconds later it is active, its alpha is at
        // least 1, and its first child is shown.
        Assert.True(gameOver.gameObject.activeSelf);
        Assert.True(gameOver.color.a >= 1);
        Assert.True(gameOver.transform.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void TheCameraFollowsSwitchesToFirstPersonAndMovesInBehindAWall()
    {
        Play();
        Transform rig = GameObject.Find("CameraPoint").transform;
        Camera cam = Camera.main;
        Game.Run("hold W 1");
        // At 2 units a second the player is near z 2 after 1 s, and the rig trails behind it,
        // somewhere between 0.5 and 1.9.
        Assert.InRange(rig.position.z, 0.5f, 1.9f);
        Game.Run("wait 2\npress L");
        // The first L switches to first person: near clip plane 0.03 and the camera within 0.01 of
        // FPPoint. The second L restores 0.3.
        Assert.Equal(0.03f, cam.nearClipPlane);
        Assert.True(ctrl.isFPerson);
        Assert.True(Vector3.Distance(GameObject.Find("FPPoint").transform.position, cam.transform.position) < 0.01f);
        Game.Run("press L");
        Assert.Equal(0.3f, cam.nearClipPlane);
        Assert.False(ctrl.isFPerson);

        // The house's south wall stands between the camera and a player inside.
        At(-15, 0);
        Game.Run("wait 2");
        // A local z above -4 means the camera has moved in toward the rig. After walking out with
        // W and waiting, it goes back beyond -4.5.
        Assert.True(cam.transform.localPosition.z > -4);
        Game.Run("hold W 1.5\nwait 3");
        Assert.True(cam.transform.localPosition.z < -4.5f);

        // L while the rig trails the player, then a turn: the camera stays at the FPPoint.
        Game.Run("hold W 1\npress L\npoint 1200 300\nwait 0.5");
        Assert.True(Vector3.Distance(GameObject.Find("FPPoint").transform.position, cam.transform.position) < 0.01f);
    }
}

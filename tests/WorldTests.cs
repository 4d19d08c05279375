/*
 * Checks world objects in the main scene: the player is set beside each one and commands are run,
 * or a component is called directly. Times are read off waits, so each check marks a window after
 * the triggering command. PlayAt starts a fresh game, caches the player and its stats in statics,
 * and places the player on the ground at (x, z). All collects scene objects whose name matches
 * exactly, so "(Clone)" must be included for spawned copies.
 */
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

// The chest, the food plant, the dummy, the traps, the falling rock, the roof, the ingredient, armour and
// cloth, and the wheel, through the example's scenes and commands.
public class WorldTests
{
    static GameObject player;
    static Scr_LittleKnightStats knight;

    // The main scene, the player set down at (x, z) to shorten the walk there.
    static void PlayAt(float x, float z)
    {
        Game.Play();
        player = GameObject.Find("Player");
        knight = player.GetComponent<Scr_LittleKnightStats>();
        player.transform.position = new Vector3(x, 0, z);
    }

    static GameObject[] All(string name)
    {
        return Host.SceneObjects.Where(go => go.name == name).ToArray();
    }

    // Facing south (the pointer low on the screen), in the fight stance, four unarmed hits.
    const string HitSouth = "point 640 0\nwait 1\npress Tab\nmouse 0\nmouse 1\nmouse 0\nmouse 1";

    [Fact]
    public void ChestDropsItsItemsOneByOneAfterDeath()
    {
        PlayAt(5, -4.2f);
        Scr_ChestStat chest = GameObject.Find("Chest").GetComponent<Scr_ChestStat>();
        Game.Run(HitSouth);
        // After the four hits the chest's health is 0.
        Assert.Equal(0, chest.currentHealth);
        Game.Run("wait 0.9");
        Assert.Empty(All("Coin(Clone)"));
        Game.Run("wait 0.2");
        GameObject coin = All("Coin(Clone)").Single();
        // The coin appears between 0.9 and 1.1 s after the chest's death, within 0.5 of the
        // chest's first child, pushed up and along +z.
        Assert.True(Vector3.Distance(coin.transform.position, chest.transform.GetChild(0).position) < 0.5f);
        Vector3 push = coin.GetComponent<Rigidbody>().velocity;
        Assert.True(push.y > 0 && push.z > 0);
        Game.Run("wait 0.3");
        // A potion follows between 1.4 and 1.6 s, and Scr_ChestStat is removed by 2.1 s.
        Assert.Empty(All("Potion(Clone)"));
        Game.Run("wait 0.2");
        Assert.Single(All("Potion(Clone)"));
        Assert.NotNull(chest.GetComponent<Scr_ChestStat>());
        Game.Run("wait 0.5");
        Assert.Null(GameObject.Find("Chest").GetComponent<Scr_ChestStat>());
    }

    [Fact]
    public void FoodPlantGrowsRipensAndDropsItsFood()
    {
        PlayAt(8, -4.2f);
        Scr_FoodPlantPileStats plant = GameObject.Find("FoodPlant").GetComponent<Scr_FoodPlantPileStats>();
        // The food is an Apple(Clone) found among the plant's own children. The dropped apples are
        // told apart from it below by reference.
        GameObject food = Host.FindAny("Apple(Clone)", plant.gameObject);
        Game.Run("point 640 0\nwait 1\npress Tab\nmouse 0");
        // The hit leaves the plant at 10 health.
        Assert.Equal(10, plant.currentHealth);
        Game.Run("wait 9");
        Assert.Equal(10, plant.growingProcess);
        // N presses change the stage: folliage01 shows after two presses, folliage02 replaces it
        // after five, and the food shows after nine.
        Game.Run("press N\npress N");
        Assert.True(plant.folliage01.activeSelf);
        Game.Run("press N\npress N\npress N");
        Assert.False(plant.folliage01.activeSelf);
        Assert.True(plant.folliage02.activeSelf);
        Game.Run("press N\npress N\npress N\npress N");
        Assert.False(plant.folliage02.activeSelf);
        Assert.True(food.activeSelf);

        Game.Run("mouse 1\nmouse 0");
        GameObject[] dropped = All("Apple(Clone)").Where(go => go != food).ToArray();
        Assert.Equal(3, dropped.Length);
        // Harvesting drops three new apples thrown upward, hides the food, and resets
        // growingProcess to 0, which reaches 10 again within 10 s.
        Assert.All(dropped, go => Assert.True(go.GetComponent<Rigidbody>().velocity.y > 0));
        Assert.False(food.activeSelf);
        Assert.Equal(0, plant.growingProcess);
        Assert.Equal(10, plant.currentHealth);
        Game.Run("wait 10");
        Assert.Equal(10, plant.growingProcess);
    }

    [Fact]
    public void TrainingDummyLosesOneHealthAHit()
    {
        PlayAt(-6, 12.2f);
        Scr_TrainDummyStats dummy = GameObject.Find("TrainingDummy").GetComponent<Scr_TrainDummyStats>();
        Game.Run("point 640 360\nwait 1\npress Tab\nmouse 0\nmouse 1");
        // Two unarmed hits take the dummy from 100 to 98, one each.
        Assert.Equal(98, dummy.currentHealth);
    }

    [Fact]
    public void FireTrapBurnsWhoeverStaysInsideThenResets()
    {
        PlayAt(-4, -18);
        GameObject trap = GameObject.Find("FireTrap");
        GameObject fire = Host.FindAny("Fire", trap);
        // One second of S steps onto the plate. The trap's CapsuleCollider turns off and the fire
        // is not yet lit.
        Game.Run("hold S 1");
        Assert.Equal("Activate", GameObject.Find("TriggerPlate").GetComponent<Animator>().state);
        Assert.False(trap.GetComponent<CapsuleCollider>().enabled);
        Assert.False(fire.activeSelf);
        Game.Run("wait 0.7");
        Assert.True(fire.activeSelf);
        Assert.True(trap.GetComponent<BoxCollider>().enabled);
        // Within 0.7 s the fire is lit, the BoxCollider is on, the player has lost 10, and a
        // Scr_FireEffect has been added to the player.
        Assert.Equal(90, knight.currentHealth);
        Assert.NotNull(player.GetComponent<Scr_FireEffect>());
        Game.Run("wait 4");
        Assert.True(fire.activeSelf);
        // Four more seconds inside allow at least four more 10-point hits plus three 5-point
        // burns: 90 - 40 - 15 = 35.
        Assert.True(knight.currentHealth <= 90 - 4 * 10 - 3 * 5);
        Game.Run("hold W 1");
        // Walking out puts the fire out and swaps the colliders back.
        Assert.False(fire.activeSelf);
        Assert.False(trap.GetComponent<BoxCollider>().enabled);
        Assert.True(trap.GetComponent<CapsuleCollider>().enabled);
    }

    [Fact]
    public void FallingTrapDropsHurtsCracksAndFadesAway()
    {
        PlayAt(0, -18);
        GameObject trap = GameObject.Find("FallingTrap");
        Rigidbody body = trap.GetComponent<Rigidbody>();
        Game.Run("hold S 1");
        // The trigger turns off the CapsuleCollider and turns on gravity.
        Assert.False(trap.GetComponent<CapsuleCollider>().enabled);
        Assert.True(body.useGravity);
        Assert.Equal(100, knight.currentHealth);
        Game.Run("wait 0.5");
        // Measured from the trigger: 20 damage and one crack at 0.5 s, kinematic at 0.8 s, still
        // at rest with alpha 1 at 1.4 s, partly faded at 1.9 s, and destroyed by 2.9 s.
        Assert.Equal(80, knight.currentHealth);
        Assert.Single(All("CrackPS(Clone)"));
        Game.Run("wait 0.3");
        Assert.True(body.isKinematic);
        Vector3 rest = trap.transform.position;
        Game.Run("wait 0.6");
        Assert.True(trap.transform.position == rest);
        Assert.Equal(1, trap.GetComponent<MeshRenderer>().material.color.a);
        Game.Run("wait 0.5");
        Assert.InRange(trap.GetComponent<MeshRenderer>().material.color.a, 0.5f, 0.99f);
        Game.Run("wait 1");
        Assert.True(trap == null);
    }

    [Fact]
    public void FallingRockHurtsOnlyOnItsFirstHit()
    {
        PlayAt(4, -18);
        GameObject rock = GameObject.Find("FallingRock");
        Game.Run("hold S 0.8");
        // The first hit takes 10, leaves one crack, and makes the rock kinematic. The
        // Scr_FallingRocks script is removed.
        Assert.Equal(90, knight.currentHealth);
        Assert.Single(All("CrackPS(Clone)"));
        Assert.True(rock.GetComponent<Rigidbody>().isKinematic);
        Assert.Null(rock.GetComponent<Scr_FallingRocks>());
        Game.Run("hold W 1\nhold S 1\nwait 3.5");
        // Walking back under the rock costs nothing, and the crack is gone within 3.5 s.
        Assert.Equal(90, knight.currentHealth);
        Assert.Empty(All("CrackPS(Clone)"));
    }

    [Fact]
    public void RoofHidesWhenThePlayerGoesInAndShowsWhenOut()
    {
        PlayAt(-12, 0);
        GameObject roof = Host.FindAny("Roof");
        // From (-12, 0), 1.5 s of A takes the player inside, which hides the roof. D brings the
        // player out and the roof shows again.
        Game.Run("hold A 1.5");
        Assert.False(roof.activeSelf);
        Game.Run("hold D 1.5");
        Assert.True(roof.activeSelf);
    }

    [Fact]
    public void IngredientDroppedAgainKeepsItsSpawnHeightAndRotation()
    {
        PlayAt(10, 2.6f);
        GameObject herb = GameObject.Find("Herb");
        Game.Run("press F\nhold E 0.5\npress Space\nwait 0.2");
        Assert.False(herb.activeSelf);
        // Inactive after the pickup, the herb still rises with the jumping player.
        Assert.True(herb.transform.position.y > 0.3f);
        Game.Run("drag Slot1 world");
        Assert.True(herb.activeSelf);
        Assert.Null(herb.transform.parent);
        // Dragged from Slot1 into the world mid-jump, it lands unparented at y 0 with zero
        // rotation and a kinematic body.
        Assert.Equal(0, herb.transform.position.y);
        Assert.True(herb.transform.eulerAngles == Vector3.zero);
        Assert.True(herb.GetComponent<Rigidbody>().isKinematic);
    }

    [Fact]
    public void ArmourAndClothAreMeshesInTheWorldAndSkinnedWhenWorn()
    {
        PlayAt(-6, 2.6f);
        SkinnedMeshRenderer body = Host.FindAny("Body", player).GetComponent<SkinnedMeshRenderer>();
        SkinnedMeshRenderer tunic = Host.FindAny("Tunic").GetComponent<SkinnedMeshRenderer>();
        // Assert.Same means the tunic uses the very same bones array and root bone as Body.
        Assert.Same(body.bones, tunic.bones);
        Assert.Same(body.rootBone, tunic.rootBone);
        Assert.Equal("Tunic", tunic.sharedMaterial.name);
        Assert.Equal("Cloth", GameObject.Find("Cloth").GetComponent<MeshRenderer>().sharedMaterial.name);

        // The context menu's Convert flips the worn tunic to a mesh and back, one renderer at a time.
        Scr_ClothsMeshConvert cloth = tunic.GetComponent<Scr_ClothsMeshConvert>();
        cloth.Convert();
        // Each Convert leaves exactly one renderer type with the one Tunic material.
        Assert.Equal("Tunic", cloth.GetComponent<MeshRenderer>().sharedMaterials.Single().name);
        Assert.Null(cloth.GetComponent<SkinnedMeshRenderer>());
        cloth.Convert();
        Assert.Equal("Tunic", cloth.GetComponent<SkinnedMeshRenderer>().sharedMaterials.Single().name);
        Assert.Null(cloth.GetComponent<MeshRenderer>());
        GameObject armour = GameObject.Find("Armor");
        Assert.Equal("Armor", armour.GetComponent<MeshRenderer>().sharedMaterial.name);
        Assert.False(armour.GetComponent<Rigidbody>().isKinematic);

        Game.Run("press F");
        // Wearing the armour replaces its MeshRenderer with a SkinnedMeshRenderer on Body's bones.
        // It also makes the body kinematic and turns off the BoxCollider.
        Assert.Null(armour.GetComponent<MeshRenderer>());
        SkinnedMeshRenderer worn = armour.GetComponent<SkinnedMeshRenderer>();
        Assert.Same(body.bones, worn.bones);
        Assert.Equal("Armor", worn.sharedMaterials.Single().name);
        Assert.True(armour.GetComponent<Rigidbody>().isKinematic);
        Assert.False(armour.GetComponent<BoxCollider>().enabled);

        Game.Run("down LeftAlt\nwait 0.1\nclick BodyItemButton\nup LeftAlt\nwait 0.1");
        // With LeftAlt held, clicking BodyItemButton takes the armour off: it is a mesh again,
        // with physics and collider restored.
        Assert.Null(armour.GetComponent<SkinnedMeshRenderer>());
        Assert.Equal("Armor", armour.GetComponent<MeshRenderer>().sharedMaterials.Single().name);
        Assert.False(armour.GetComponent<Rigidbody>().isKinematic);
        Assert.True(armour.GetComponent<BoxCollider>().enabled);
    }

    [Fact]
    public void WheelSpinsWithTheArrowsAndShowsItsMotion()
    {
        Game.Play();
        GameObject wheel = GameObject.Find("Wheel");
        Rigidbody body = wheel.GetComponent<Rigidbody>();
        Material material = wheel.GetComponent<MeshRenderer>().material;
        int motion = Shader.PropertyToID("_MotionAmount");
        Game.Run("hold UpArrow 1");
        // _MotionAmount is minus one hundredth of the angular velocity's x: -12 gives 0.12, and 24
        // gives -0.24.
        Assert.Equal(-12, body.angularVelocity.x, 3);
        Assert.Equal(0.12f, material.GetFloat(motion), 3);
        Game.Run("hold UpArrow 2");
        // After 3 s of UpArrow the amount is 0.25.
        Assert.Equal(0.25f, material.GetFloat(motion));
        Game.Run("hold DownArrow 5");
        Assert.Equal(24, body.angularVelocity.x, 3);
        Assert.Equal(-0.24f, material.GetFloat(motion), 3);
    }
}

/*
 * Plays the main scene and drives the player with typed commands to check where picked-up items go
 * and how the equipment panel moves them. Play fills the static player, inventory and stats fields
 * that PickUp and every test use, so it runs first. PickUp teleports the player onto each named
 * item and presses F. Icon reads which sprite a UI slot's icon shows, so each test can compare the
 * inventory's lists and hand fields with what the panel displays.
 */
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Pick-up, the equipment panel, drag and drop, item details, consumables and the
// item mesh swap, run through the example's scenes and commands.
public class InventoryTests
{
    /// <summary>
    /// Set by Play from the Player-tagged object and reassigned by each test.
    /// </summary>
    static GameObject player;
    static Scr_Inventory inventory;
    static Scr_LittleKnightStats stats;

    static void Play()
    {
        Game.Play();
        player = GameObject.FindGameObjectWithTag("Player");
        inventory = player.GetComponent<Scr_Inventory>();
        stats = player.GetComponent<Scr_LittleKnightStats>();
    }

    // The player is put where the item lies (a walk along the row of items at z = 3) and presses F.
    static void PickUp(params string[] names)
    {
        foreach (string name in names)
        {
            // Items are taken in the order named, which decides the hand or slot each lands in;
            // the first weapon, for instance, takes the empty right hand.
            player.transform.position = GameObject.Find(name).transform.position;
            Game.Run("press F\nwait 1");
        }
    }

    // The sprite of the item icon in a UI slot, null when the slot holds none.
    static string Icon(string slot)
    {
        Transform t = Host.FindAny(slot).transform;
        // Only the first child carrying Scr_ItemUIData counts; with none, the null-conditional
        // makes the result null, which the tests read as an empty slot.
        return Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).GetComponent<Scr_ItemUIData>())
            .FirstOrDefault(icon => icon != null)?.GetComponent<Image>().sprite.name;
    }

    [Fact]
    public void FTakesASwordInHandAPotionIntoTheBagAndACoinIntoMoney()
    {
        Play();
        GameObject sword = GameObject.Find("Sword"), potion = GameObject.Find("Potion"), coin = GameObject.Find("Coin");
        PickUp("Sword", "Potion", "Coin");

        Assert.Same(sword, inventory.rightHandItem);
        Assert.Same(inventory.rightHandHolder.transform, sword.transform.parent);
        Assert.Equal(new[] { potion }, inventory.InventoryItems);
        Assert.Same(player.transform, potion.transform.parent);
        Assert.False(potion.activeSelf);
        // The bag keeps the potion inactive as a child of the player, and its icon takes the first
        // slot.
        Assert.Equal("PotionIcon", Icon("Slot1"));
        Assert.Equal(20 + 10, stats.money); // the coin's value, not its price (1)
        // The coin object is destroyed once counted, which Unity's overloaded == reports as null.
        Assert.True(coin == null);
    }

    [Fact]
    public void WeaponsGoToTheRightHandThenTheLeftThenTheBag()
    {
        Play();
        // The first weapon fills the empty right hand, the second the left, and the third, with
        // both hands full, goes to the bag's first slot.
        PickUp("Sword", "FireStaff", "IceStaff");

        Assert.Equal("Sword", inventory.rightHandItem.name);
        Assert.Equal("FireStaff", inventory.leftHandItem.name);
        Assert.Equal("IceStaff", inventory.InventoryItems.Single().name);
        Assert.Equal("FireStaffIcon", Icon("LeftHandItemButton"));
        Assert.Equal("IceStaffIcon", Icon("Slot1"));
    }

    [Fact]
    public void AShieldGoesToTheLeftHandAndArmourAndHelmetAreWornOnTheBodysBones()
    {
        Play();
        PickUp("Shield", "Armor", "Helmet");

        Assert.Equal("Shield", inventory.leftHandItem.name);
        Assert.True(player.GetComponent<Scr_PlayerAnimator>().hasShield);
        Assert.Equal("Armor", inventory.armorItem.name);
        Assert.Equal("Helmet", inventory.helmetItem.name);
        SkinnedMeshRenderer body = Host.FindAny("Body", player).GetComponent<SkinnedMeshRenderer>();
        foreach (GameObject worn in new[] { inventory.armorItem, inventory.helmetItem })
        {
            Assert.Same(player.transform, worn.transform.parent);
            Assert.Null(worn.GetComponent<MeshRenderer>());
            // Sharing the body's bone array and root bone lets the worn pieces deform with the
            // body; their MeshRenderer is gone and a SkinnedMeshRenderer is used instead.
            Assert.Equal(body.bones, worn.GetComponent<SkinnedMeshRenderer>().bones);
            Assert.Same(body.rootBone, worn.GetComponent<SkinnedMeshRenderer>().rootBone);
        }
        Assert.Equal(3 + 4 + 2, stats.def.GetValue());
    }

    [Fact]
    public void AConsumableInReachIsTakenFirstAndASixthForTheBagIsPushedAway()
    {
        Play();
        GameObject potion = GameObject.Find("Potion");
        // Six potions lie on the sword's spot: the world one and five copies.
        Vector3 at = GameObject.Find("Sword").transform.position;
        // The world potion is moved onto the sword so that it, five copies and the sword all lie
        // in reach at once.
        potion.transform.position = at;
        for (int i = 0; i < 5; i++)
            Object.Instantiate(potion, at, Quaternion.identity);
        player.transform.position = at;
        Game.Run(string.Concat(Enumerable.Repeat("press F\nwait 1\n", 5)));

        // Five presses take five potions and never the sword, which also lies in reach, so the
        // right hand stays empty and the icons reach Slot5.
        Assert.Null(inventory.rightHandItem);
        Assert.Equal(5, inventory.InventoryItems.Count);
        Assert.Equal("PotionIcon", Icon("Slot5"));
        // With five in the bag, the sixth press leaves the count at 5; the potion left over is the
        // original, active in the world and pushed upwards.
        Game.Run("press F");
        Assert.Equal(5, inventory.InventoryItems.Count);
        Assert.DoesNotContain(potion, inventory.InventoryItems);
        Assert.True(potion.activeSelf);
        Assert.True(potion.GetComponent<Rigidbody>().velocity.y > 0);
    }

    [Fact]
    public void TheEquipmentPanelShowsWhileLeftAltIsDownWithAnIconPerEquippedItem()
    {
        Play();
        PickUp("Sword");
        GameObject panel = Host.FindAny("EquipmentPanel");
        Assert.False(panel.activeSelf);

        Game.Run("down LeftAlt\nwait 0.1");
        Assert.True(panel.activeSelf);
        Assert.Equal("SwordIcon", Icon("RightHandItemButton"));
        // An empty hand has no icon child, so Icon returns null.
        Assert.Null(Icon("LeftHandItemButton"));

        Game.Run("up LeftAlt\nwait 0.1");
        Assert.False(panel.activeSelf);
    }

    [Fact]
    public void DraggingIconsMovesItemsBetweenTheBagAndTheHands()
    {
        Play();
        PickUp("Sword", "FireStaff", "IceStaff");
        GameObject sword = inventory.rightHandItem, ice = inventory.InventoryItems[0];
        // The sword is dragged out to Slot2 first so the right hand is empty when the ice staff
        // arrives; an occupied slot refuses a second icon, as the refusal test shows.
        Game.Run("down LeftAlt\nwait 0.1\ndrag RightHandItemButton Slot2\ndrag Slot1 RightHandItemButton\nwait 0.1");

        Assert.Same(ice, inventory.rightHandItem);
        Assert.True(ice.activeSelf);
        Assert.Same(inventory.rightHandHolder.transform, ice.transform.parent);
        Assert.Equal(new[] { sword }, inventory.InventoryItems);
        // Visibility follows the move: the item going to the hand is activated under the holder,
        // and the one going into the bag is deactivated.
        Assert.False(sword.activeSelf);
        Assert.Equal("IceStaffIcon", Icon("RightHandItemButton"));
        Assert.Equal("SwordIcon", Icon("Slot2"));
        Assert.Null(Icon("Slot1"));
    }

    [Fact]
    public void TheBinTheWorldAndAClickOnAnEquipSlotDropTheItem()
    {
        Play();
        PickUp("Sword", "FireStaff", "IceStaff");
        GameObject[] items = { inventory.InventoryItems[0], inventory.leftHandItem, inventory.rightHandItem };
        // Three drops at once: the ice staff's icon to the bin, the fire staff's icon dragged onto
        // the world, and a click on the right-hand slot for the sword.
        Game.Run("down LeftAlt\nwait 0.1\ndrag Slot1 Bin\ndrag LeftHandItemButton world\nclick RightHandItemButton\nwait 0.1");

        Assert.Empty(inventory.InventoryItems);
        Assert.Null(inventory.leftHandItem);
        Assert.Null(inventory.rightHandItem);
        foreach (GameObject item in items)
        {
            // Whichever way it went, each dropped item ends unparented and active, with its box
            // collider on and no UI icon linked.
            Assert.True(item.activeSelf && item.transform.parent == null && item.GetComponent<BoxCollider>().enabled);
            Assert.True(item.GetComponent<Scr_Item>().itemUI == null);
        }
        Assert.Equal("0", GameObject.Find("WeigthTxt").GetComponent<Text>().text); // a hand item's weight goes once
    }

    [Fact]
    public void BagSlotsRefuseArmourAndAnySlotRefusesASecondIcon()
    {
        Play();
        // Pick-up order fixes the layout: armour worn, potion in Slot1, herb in Slot2, sword in
        // the right hand.
        PickUp("Armor", "Potion", "Herb", "Sword");
        GameObject armour = inventory.armorItem;
        int def = stats.def.GetValue();
        // Each drag targets a refused place: the armour to a bag slot, the herb onto Slot1, which
        // holds the potion, and the potion onto the right hand, which holds the sword.
        Game.Run("down LeftAlt\nwait 0.1\ndrag BodyItemButton Slot3\ndrag Slot2 Slot1\ndrag Slot1 RightHandItemButton\nwait 0.1");

        // The refused armour is still worn.
        Assert.Same(armour, inventory.armorItem);
        Assert.True(armour.activeSelf && armour.transform.parent == player.transform);
        // Defence is unchanged because the armour never left the body.
        Assert.Equal(def, stats.def.GetValue());

        Assert.Equal("ArmorIcon", Icon("BodyItemButton"));
        Assert.Null(Icon("Slot3"));
        Assert.Equal("HerbIcon", Icon("Slot2"));
        Assert.Equal("PotionIcon", Icon("Slot1"));
        Assert.Equal(new[] { "Potion", "Herb" }, inventory.InventoryItems.Select(go => go.name));
        Assert.Equal("Sword", inventory.rightHandItem.name);
    }

    [Fact]
    public void HoveringAnIconShowsTheItemsDetailsAndLeavingHidesThem()
    {
        Play();
        PickUp("Sword");
        GameObject details = Host.FindAny("ItemDetailsPanel");
        Game.Run("down LeftAlt\nwait 0.1\nhover RightHandItemButton");

        Assert.True(details.activeSelf);
        Assert.Equal("Sword", Host.FindAny("ItemName").GetComponent<Text>().text);
        Assert.Equal("A short steel sword.", Host.FindAny("ItemDescription").GetComponent<Text>().text);
        // The stats text is three values, separated by blank lines.
        Assert.Equal("5\n\n0\n\n2", Host.FindAny("StatsText").GetComponent<Text>().text);

        Game.Run("hover none");
        // hover none takes the pointer off every icon, which hides both the panel and its stats
        // text.
        Assert.False(details.activeSelf || Host.FindAny("StatsText").activeInHierarchy);
    }

    [Fact]
    public void ClickingABagSlotDrinksItsPotion()
    {
        Play();
        PickUp("Potion");
        GameObject potion = inventory.InventoryItems[0];
        stats.currentHealth = 50;
        // The slot that the icon leaves does nothing; the new slot drinks the potion.
        Game.Run("down LeftAlt\nwait 0.1\ndrag Slot1 Slot3\nclick Slot1\nwait 0.1");
        Assert.Equal(50, stats.currentHealth);
        Game.Run("click Slot3\nwait 0.1");

        // The potion restores 30, from 50 to 80, is destroyed, and its icon leaves Slot3.
        Assert.Equal(80, stats.currentHealth);
        Assert.Empty(inventory.InventoryItems);
        Assert.True(potion == null);
        Assert.Null(Icon("Slot3"));
    }

    [Fact]
    public void APotionUsedFromAHandIsThrownForward()
    {
        Play();
        PickUp("Potion");
        GameObject potion = inventory.InventoryItems[0];
        // LeftAlt is released to close the panel before Tab and the left click use the held
        // potion.
        Game.Run("down LeftAlt\nwait 0.1\ndrag Slot1 RightHandItemButton\nup LeftAlt\npress Tab\nmouse 0");

        Assert.Null(inventory.rightHandItem);
        Assert.True(potion.activeSelf && potion.transform.parent == null);
        // The throw shows as a velocity above 1 along +z; nothing is drunk, so health stays at
        // 100.
        Assert.True(potion.GetComponent<Rigidbody>().velocity.z > 1);
        Assert.True(potion.GetComponent<Scr_Item>().itemUI == null);
        Assert.Equal(100, stats.currentHealth);
    }

    [Fact]
    public void AnItemWithOneChildShowsItWhileHeldAndItsOwnMeshInTheWorld()
    {
        Play();
        // SwordHeld is the sword's only child, the look used while the sword is held.
        GameObject sword = GameObject.Find("Sword"), held = Host.FindAny("SwordHeld", sword);
        MeshRenderer own = sword.GetComponent<MeshRenderer>();
        Assert.True(own.enabled && !held.activeSelf);

        PickUp("Sword");
        Assert.True(!own.enabled && held.activeSelf);

        // Clicking the right-hand slot drops the sword back into the world, which turns its own
        // mesh back on and hides the child.
        Game.Run("down LeftAlt\nwait 0.1\nclick RightHandItemButton");
        Assert.Null(sword.transform.parent);
        Assert.True(own.enabled && !held.activeSelf);
    }
}

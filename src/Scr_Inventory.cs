/*
 * Routes picked-up objects to the hands, the body, the wallet or a bag of at most five items, and
 * pushes away anything that has no room. PickUpItem chooses the slot by item type, and by object
 * name for armor and coins. EquipItem parents the object to a holder and freezes its physics. The
 * UI-facing methods (EquipFromUI, UnEquip, DropItem, RemoveItemByID) move objects back and forth
 * between those states. Every route reports the change to Scr_LittleKnightStats and
 * Scr_PlayerAnimator, and most also report it to the inventory or equipment panel singletons.
 * Start must run before any pickup, because the stats, animator and body references are looked up
 * there.
 */
using UnityEngine;
using System.Collections.Generic;

public class Scr_Inventory : MonoBehaviour
{
    public GameObject leftHandItem;
    public GameObject rightHandItem;
    /// <summary>
    /// Hand holders are the attach points. PickUpItem treats a hand as free only when its holder
    /// has no children, so anything parented there counts as occupied even if the matching
    /// hand-item field is null.
    /// </summary>
    public GameObject leftHandHolder;
    public GameObject rightHandHolder;
    public GameObject backHolder;
    public GameObject beltHolder;
    /// <summary>
    /// The helmet and armor slots are free while these are null. Both pieces are parented to the
    /// player object itself rather than to a holder.
    /// </summary>
    public GameObject helmetItem;
    public GameObject armorItem;

    /// <summary>
    /// Bag contents. They are kept as inactive children of the player, and AddItemToInventory caps
    /// the list at five entries.
    /// </summary>
    public List<GameObject> InventoryItems = new List<GameObject>();

    private Scr_PlayerAnimator scrPlayerAnim;
    private Scr_LittleKnightStats scrStats;

    /// <summary>
    /// Renderer of the most recently equipped armor piece. body supplies the skeleton it is bound
    /// to.
    /// </summary>
    private SkinnedMeshRenderer armor;
    private SkinnedMeshRenderer body;

    void Start()
    {
        // The body renderer is looked up under the first child. EquipItem copies its bones onto
        // armor, so this must have run before any armor is equipped.
        body = transform.GetChild(0).Find("Body").GetComponent<SkinnedMeshRenderer>();
        scrStats = GetComponent<Scr_LittleKnightStats>();
        scrPlayerAnim = GetComponent<Scr_PlayerAnimator>();
    }

    public void PickUpItem(GameObject item)
    {
        Scr_Item itemComponent = item.GetComponent<Scr_Item>();
        var audioSource = item.GetComponent<AudioSource>();
        // The sound plays for every pickup, including items that end up pushed away below.
        if (audioSource)
        {
            audioSource.Play();
        }

        switch (itemComponent.itemType)
        {
            case ItemType.WEAPON:
                // Weapons go to the right hand first, then the left, then the bag. For example,
                // with a sword already in the right hand, a second weapon lands in the left.
                if (rightHandHolder.transform.childCount == 0)
                {
                    EquipItem(rightHandHolder, itemComponent);
                    scrPlayerAnim.SetHandArmed("Right", true);
                    rightHandItem = item;

                    EquipmentPanel.EquipmentUIInstance.AddItemUI(item, "Right");
                }
                else if (leftHandHolder.transform.childCount == 0)
                {
                    EquipItem(leftHandHolder, itemComponent);
                    scrPlayerAnim.SetHandArmed("Left", true);
                    leftHandItem = item;

                    EquipmentPanel.EquipmentUIInstance.AddItemUI(item, "Left");
                }
                else
                {
                    AddItemToInventory(item);
                }
                break;
            case ItemType.SHIELD:
                // Shields fit only the left hand. When it is occupied, even by a weapon, the
                // shield is pushed away instead of being bagged.
                if (leftHandHolder.transform.childCount == 0)
                {
                    EquipItem(leftHandHolder, itemComponent);
                    scrPlayerAnim.SetHandArmed("Shield", true);
                    leftHandItem = item;

                    EquipmentPanel.EquipmentUIInstance.AddItemUI(item, "Left");
                }
                else
                {
                    // Rejected items are pushed away from the player and upward: 50 along the
                    // direction from player to item, plus 150 up.
                    item.GetComponent<Rigidbody>().AddForce((item.transform.position - transform.position).normalized * 50 + Vector3.up * 150);
                }
                break;
            case ItemType.ARMOR:
                // Armor and helmets are told apart only by the object name containing Armor or
                // Helmet. A piece whose name contains neither is pushed away.
                if (item.name.Contains("Armor"))
                {
                    if (!armorItem)
                    {
                        // Passing the player itself as the holder is what makes EquipItem take the
                        // skinned-armor path.
                        EquipItem(gameObject, itemComponent);
                        armorItem = item;

                        EquipmentPanel.EquipmentUIInstance.AddItemUI(item, "Armor");
                    }
                    else
                    {
                        item.GetComponent<Rigidbody>().AddForce((item.transform.position - transform.position).normalized * 50 + Vector3.up * 150);
                    }
                }
                else if (item.name.Contains("Helmet"))
                {
                    if (!helmetItem)
                    {
                        EquipItem(gameObject, itemComponent);
                        helmetItem = item;

                        EquipmentPanel.EquipmentUIInstance.AddItemUI(item, "Helmet");
                    }
                    else
                    {
                        item.GetComponent<Rigidbody>().AddForce((item.transform.position - transform.position).normalized * 50 + Vector3.up * 150);
                    }
                }
                else
                {
                    item.GetComponent<Rigidbody>().AddForce((item.transform.position - transform.position).normalized * 50 + Vector3.up * 150);
                }
                break;
            case ItemType.CONSUMABLE:
                if (item.name.Contains("Coin"))
                {
                    scrPlayerAnim.PickUpAnim();
                    // Coins never go into the bag. Their value is added to money, and they are
                    // destroyed after 0.2 s so the pickup sound can start.
                    scrStats.money += item.GetComponent<Scr_Coins>().value;
                    Destroy(item, 0.2f);
                }
                else
                {
                    AddItemToInventory(item);
                }
                break;
            default:
                item.GetComponent<Rigidbody>().AddForce((item.transform.position - transform.position).normalized * 50 + Vector3.up * 150);
                break;
        }
    }

    /// <summary>
    /// Returns false and pushes the item away when the bag is full. Count &gt; 4 still admits a
    /// fifth item (4 items, so it is added) but rejects a sixth. With isPicking false, the UI
    /// entry, pickup animation and reparenting are skipped, but the item is still listed, hidden
    /// and weighed.
    /// </summary>
    public bool AddItemToInventory(GameObject itemToAdd, bool isPicking = true)
    {
        if (InventoryItems.Count > 4)
        {
            itemToAdd.GetComponent<Rigidbody>().AddForce((itemToAdd.transform.position - transform.position).normalized * 50 + Vector3.up * 150);
            return false;
        }
        if (isPicking)
        {
            InventoryPanel.InventoryUIInstance.AddItemUI(itemToAdd);
            scrPlayerAnim.PickUpAnim();
            itemToAdd.transform.parent = gameObject.transform;
        }
        InventoryItems.Add(itemToAdd);
        // Bagged items are deactivated, which is why EquipFromUI and DropItem reactivate them.
        itemToAdd.SetActive(false);

        scrStats.InventoryWeightChange(itemToAdd.GetComponent<Scr_Item>());
        return true;
    }

    /// <summary>
    /// Physics is frozen and the collider disabled before reparenting, so the item follows the
    /// holder without falling or colliding with the player. Position and rotation then snap to the
    /// holder's.
    /// </summary>
    public void EquipItem(GameObject holder, Scr_Item pickUpObj)
    {
        scrPlayerAnim.PickUpAnim();
        Rigidbody itemRb = pickUpObj.GetComponent<Rigidbody>();
        itemRb.useGravity = false;
        itemRb.isKinematic = true;

        pickUpObj.GetComponent<BoxCollider>().enabled = false;

        pickUpObj.transform.parent = holder.transform;
        pickUpObj.transform.position = holder.transform.position;
        pickUpObj.transform.rotation = holder.transform.rotation;
        // UnEquip calls SwapMesh again, so equipping and unequipping each switch the mesh once.
        pickUpObj.SwapMesh();

        // A holder equal to the player marks armor or a helmet. Its SkinnedMeshRenderer is given
        // the body's bones and root bone so it deforms with the character's skeleton.
        if (holder == gameObject)
        {
            pickUpObj.GetComponent<Scr_EquipmentArmor>().Convert();
            armor = pickUpObj.GetComponent<SkinnedMeshRenderer>();
            armor.bones = body.bones;
            armor.rootBone = body.rootBone;
        }

        UpdateEQStats(pickUpObj);
    }

    public void EquipFromUI(string side, GameObject item)
    {
        // Reactivation comes first because bagged items are inactive. Any side other than Right or
        // Left only reactivates the item.
        item.SetActive(true);

        switch (side)
        {
            case "Right":
                EquipItem(rightHandHolder, item.GetComponent<Scr_Item>());
                scrPlayerAnim.SetHandArmed("Right", true);
                rightHandItem = item;
                break;
            case "Left":
                EquipItem(leftHandHolder, item.GetComponent<Scr_Item>());
                scrPlayerAnim.SetHandArmed("Left", true);
                leftHandItem = item;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Reverses EquipItem's physics changes and detaches the item to the scene root. Armor runs
    /// Convert again, the same call EquipItem makes when the armor is put on.
    /// </summary>
    public void DropItem(Scr_Item item)
    {
        Rigidbody itemRb = item.GetComponent<Rigidbody>();
        itemRb.useGravity = true;
        itemRb.isKinematic = false;
        item.GetComponent<BoxCollider>().enabled = true;
        item.transform.parent = null;
        item.gameObject.SetActive(true);
        if (item.itemType == ItemType.ARMOR)
            item.GetComponent<Scr_EquipmentArmor>().Convert();
    }

    /// <summary>
    /// The item stays as a hidden child of the player and is not put back into InventoryItems. Its
    /// equipment stats are removed through UpdateEQStats.
    /// </summary>
    public void UnEquip(string side)
    {
        GameObject unequippedItem = null;

        switch (side)
        {
            case "Right":
                unequippedItem = rightHandItem;
                rightHandItem = null;
                scrPlayerAnim.SetHandArmed("Right", false);
                break;
            case "Left":
                unequippedItem = leftHandItem;
                leftHandItem = null;
                scrPlayerAnim.SetHandArmed("Left", false);
                // SetHandArmed("Left", false) has already cleared hasShield, so DisableShield sets
                // IsBlocking to false. Calling these two in the other order would leave IsBlocking
                // true after a shield is removed.
                scrPlayerAnim.DisableShield();
                break;
            case "Armor":
                unequippedItem = armorItem;
                armorItem = null;
                break;
            case "Helmet":
                unequippedItem = helmetItem;
                helmetItem = null;
                break;
            default:
                break;
        }

        if (unequippedItem)
        {
            unequippedItem.transform.parent = gameObject.transform;
            unequippedItem.SetActive(false);
            unequippedItem.GetComponent<Scr_Item>().SwapMesh();
            UpdateEQStats(null, unequippedItem.GetComponent<Scr_Item>());
        }
    }

    /// <summary>
    /// Only one side is reported: a non-null new item wins, otherwise the old one. Callers must
    /// therefore pass at least one.
    /// </summary>
    private void UpdateEQStats(Scr_Item _newEq = null, Scr_Item _oldEq = null)
    {
        if (_newEq)
            scrStats.OnEqChange(_newEq.GetComponent<Equipment>());
        else
            scrStats.OnEqChange(null, _oldEq.GetComponent<Equipment>());
    }

    public void RemoveFromInventory(GameObject item)
    {
        // Only an item that was in the bag takes its weight off; a hand item already lost it
        // when it was unequipped.
        if (InventoryItems.Remove(item))
        {
            scrStats.InventoryWeightChange(null, item.GetComponent<Scr_Item>());
        }
    }

    /// <summary>
    /// IDs come from bag items first, skipping objects without Scr_Item, then the right hand, then
    /// the left. Armor and helmet are not included. For example, bag IDs 3 and 7 plus ID 12 in the
    /// right hand give [3, 7, 12].
    /// </summary>
    public List<int> GetInventoryItemsIDsList()
    {
        List<int> itemIDList = new List<int>();
        foreach (GameObject item in InventoryItems)
        {
            Scr_Item itemComp = item.GetComponent<Scr_Item>();
            if (itemComp)
            {
                itemIDList.Add(itemComp.itemID);
            }
        }
        if (rightHandItem)
        {
            itemIDList.Add(rightHandItem.GetComponent<Scr_Item>().itemID);
        }
        if (leftHandItem)
        {
            itemIDList.Add(leftHandItem.GetComponent<Scr_Item>().itemID);
        }

        return itemIDList;
    }

    /// <summary>
    /// Removes only the first match, searching the bag, then the right hand, then the left. An ID
    /// found nowhere changes nothing. Returning right after the removal ends the foreach before the
    /// changed list is iterated again.
    /// </summary>
    public void RemoveItemByID(int ID)
    {
        foreach (GameObject item in InventoryItems)
        {
            if (item.GetComponent<Scr_Item>().itemID == ID && item != null)
            {
                RemoveFromInventory(item);
                Destroy(item.GetComponent<Scr_Item>().itemUI);
                DropItem(item.GetComponent<Scr_Item>());
                
                Destroy(item);
                return;
            }
        }

        GameObject hItem = null;
        if (rightHandItem && rightHandItem.GetComponent<Scr_Item>().itemID == ID)
        {
            hItem = rightHandItem;
            // UnEquip runs first so the animator flags and equipment stats are reset before the
            // object is destroyed. hItem keeps the reference that UnEquip clears.
            UnEquip("Right");
            Destroy(hItem.GetComponent<Scr_Item>().itemUI);
            Destroy(hItem);
            return;
        }
        if (leftHandItem && leftHandItem.GetComponent<Scr_Item>().itemID == ID)
        {
            hItem = leftHandItem;
            UnEquip("Left");
            Destroy(hItem.GetComponent<Scr_Item>().itemUI);
            Destroy(hItem);
            return;
        }
    }
}

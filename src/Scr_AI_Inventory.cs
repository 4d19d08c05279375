/*
 * Spawns the character's starting gear in Awake by instantiating each prefab from EqItems. Weapons
 * are parented to the right-hand holder first and to the left-hand holder otherwise, and the
 * matching animator bool is set. Armor-type prefabs are parented to the character itself, and
 * their defense modifier is added to Scr_CharacterStats.def. EquipItem turns off physics on a held
 * item, and DropItem turns physics back on and detaches the item. The filled slot fields are what
 * CharacterAI reads in Start to pick its attack hand and to detect ranged weapons.
 */
using System.Collections.Generic;
using UnityEngine;

public class Scr_AI_Inventory : MonoBehaviour {
    // Inventory Item Slots
    public GameObject leftHandItem;
    public GameObject rightHandItem;
    public GameObject helmetItem;
    public GameObject armorItem;
    [Header("HOLDERS")]
    public GameObject leftHandHolder;
    [Header("HOLDERS")]
    public GameObject rightHandHolder;
    [Header("HOLDERS")]
    public GameObject backHolder;
    [Header("HOLDERS")]
    public GameObject beltHolder;

    public List<GameObject> EqItems = new List<GameObject>();

    Scr_CharacterStats scrCharacterStats;
    Animator aiAnimController;

    SkinnedMeshRenderer armor;
    SkinnedMeshRenderer body;

    /// <summary>
    /// Set by the first null entry in EqItems and never cleared here, so every weapon spawned after
    /// it skips the right hand.
    /// </summary>
    bool skipRightHand;

    /// <summary>
    /// Unity runs Awake before Start, so the slot fields are already filled when CharacterAI.Start
    /// checks them for Scr_EquipmentRange.
    /// </summary>
    private void Awake() {
        aiAnimController = GetComponent<Animator>();

        // The order of entries matters: [sword, null, axe] puts the sword right and the axe left,
        // while [null, sword] puts the sword left.
        foreach (GameObject Item in EqItems)
            SpawnEQItem(Item);
    }

    public void SpawnEQItem(GameObject itemPrefab) {
        if (!itemPrefab) {
            skipRightHand = true;
            return;
        }

        Scr_Item itemScr = itemPrefab.GetComponent<Scr_Item>();

        switch (itemScr.itemType) {
            case ItemType.WEAPON:

                // When both holders already have children, the weapon is not spawned at all.
                if (rightHandHolder.transform.childCount == 0 && skipRightHand != true) {
                    GameObject rightHandNpcItem = Instantiate(itemPrefab,
                                                              rightHandHolder.transform.position,
                                                              rightHandHolder.transform.rotation,
                                                              rightHandHolder.transform);

                    Scr_Item rightHandNpcItemScr = rightHandNpcItem.GetComponent<Scr_Item>();
                    EquipItem(rightHandHolder, rightHandNpcItemScr);
                    aiAnimController.SetBool("RightHandArmed", true);

                    rightHandItem = rightHandNpcItem;
                } else if (leftHandHolder.transform.childCount == 0) {
                    GameObject leftHandNpcItem = Instantiate(itemPrefab,
                                                             leftHandHolder.transform.position,
                                                             leftHandHolder.transform.rotation,
                                                             leftHandHolder.transform);

                    Scr_Item leftHandNpcItemScr = leftHandNpcItem.GetComponent<Scr_Item>();
                    EquipItem(leftHandHolder, leftHandNpcItemScr);
                    aiAnimController.SetBool("LeftHandArmed", true);

                    leftHandItem = leftHandNpcItem;

                }
                break;
            case ItemType.ARMOR:
                // Slots are chosen by prefab name, and "Armor" is checked first. Any other ARMOR
                // name, or a second item for a filled slot, is skipped.
                if (itemPrefab.name.Contains("Armor")) {
                    if (!armorItem) {

                        GameObject armorNpcItem = Instantiate(itemPrefab,
                                                              transform.position,
                                                              transform.rotation,
                                                              transform);

                        // The modifier comes from the spawned copy's Equipment component, not from
                        // the prefab.
                        GetComponent<Scr_CharacterStats>().def.
                            AddModifier(armorNpcItem.GetComponent<Equipment>().defModifier);
                        armorItem = armorNpcItem;

                    }
                } else if (itemPrefab.name.Contains("Helmet")) {
                    if (!helmetItem) {

                        GameObject helmetNpcItem = Instantiate(itemPrefab,
                                                               transform.position,
                                                               transform.rotation,
                                                               transform);

                        GetComponent<Scr_CharacterStats>().def.
                            AddModifier(helmetNpcItem.GetComponent<Equipment>().defModifier);
                        helmetItem = helmetNpcItem;
                    }
                }
                break;

        }
    }

    /// <summary>
    /// Reverses EquipItem. Gravity, dynamic physics and the collider come back, the item moves to
    /// the scene root, and it is reactivated with its mesh swapped.
    /// </summary>
    public void DropItem(GameObject item) {
        Rigidbody itemRb = item.GetComponent<Rigidbody>();
        itemRb.useGravity = true;
        itemRb.isKinematic = false;
        item.GetComponent<BoxCollider>().enabled = true;
        item.transform.parent = null;
        item.gameObject.SetActive(true);

        Scr_Item scritem = item.GetComponent<Scr_Item>();
        if (scritem) {
            scritem.SwapMesh();

            if (scritem.itemType == ItemType.ARMOR)
                item.GetComponent<Scr_EquipmentArmor>().Convert();
        }

    }

    /// <summary>
    /// Drops the slots in the order right, left, helmet, armor. The fields keep their references
    /// afterwards.
    /// </summary>
    public void DropAllInventoryItems() {
        if (rightHandItem) DropItem(rightHandItem);
        if (leftHandItem) DropItem(leftHandItem);
        if (helmetItem) DropItem(helmetItem);
        if (armorItem) DropItem(armorItem);

    }

    /// <summary>
    /// A kinematic item with no collider follows its holder without physics pushing it. Only the
    /// rotation is aligned here, because Instantiate already placed it. A holder equal to this
    /// object marks a body-worn item, which is converted and bound to the body's bones.
    /// </summary>
    public void EquipItem(GameObject holder, Scr_Item item) {
        Rigidbody itemRb = item.GetComponent<Rigidbody>();
        itemRb.useGravity = false;
        itemRb.isKinematic = true;
        item.GetComponent<BoxCollider>().enabled = false;
        item.transform.rotation = holder.transform.rotation;

        //the armor has to be converted

        if (holder == gameObject) {
            item.GetComponent<Scr_EquipmentArmor>().Convert();
            armor = item.GetComponent<SkinnedMeshRenderer>();
            armor.bones = body.bones;
            armor.rootBone = body.rootBone;
        }
    }

}

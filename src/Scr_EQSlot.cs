/*
 * An equipment slot in the inventory UI that takes item icons dragged from bag slots and equips
 * them on the player's slotSide hand, and can later drop the equipped item back into the world. It
 * works through the player's Scr_Inventory, as the bag slots and icons do, and keeps the equipped
 * object in item.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Scr_EQSlot : MonoBehaviour, IDropHandler
{
    public Scr_ItemUIData slotItem;
    public bool rightHandSlot;
    public bool leftHandSlot;
    private GameObject player;
    public GameObject item;
    public string slotSide;

    private Scr_Inventory scrInventory;

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        scrInventory = player.GetComponent<Scr_Inventory>();
    }

    public void OnDrop(PointerEventData eventData)
    {
        Debug.Log("Im dropping here");

        // The slot counts as filled once it has more than one child; DropThisItem uses the same
        // count and treats child 1 as the icon.
        if(transform.childCount > 1)
        {
            return;
        }

        Scr_ItemUIData itemUI = eventData.pointerDrag.GetComponent<Scr_ItemUIData>();
        Scr_ItemUISlot sender = itemUI.myParentSlot.GetComponent<Scr_ItemUISlot>();

        if(sender)
        {
            scrInventory.EquipFromUI(slotSide, itemUI.myItem);
            itemUI.myParentSlot = this.transform;
            sender.slotItem = null;
            scrInventory.RemoveFromInventory(itemUI.myItem);
            this.item = itemUI.myItem;
        }

        
    }
    public void DropThisItem()
    {
        Scr_Inventory scrInventory = player.GetComponent<Scr_Inventory>();

        if (transform.childCount < 2)
        {
            return;
        }
        if (scrInventory)
        {
            scrInventory.UnEquip(slotSide);
            scrInventory.DropItem(item.GetComponent<Scr_Item>());
        }
        Destroy(this.transform.GetChild(1).gameObject);
        item = null;
    }
}

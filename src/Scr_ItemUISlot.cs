/*
 * A bag slot in the inventory UI, or a bin when its name contains Bin. Dropped icons are bagged or
 * moved between bag slots; in a bin the item is thrown into the world and its icon destroyed. Bag
 * slots refuse armour and shields. Activate consumes a consumable held here and removes its icon.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Scr_ItemUISlot : MonoBehaviour,IDropHandler
{
    public Scr_ItemUIData slotItem;
    GameObject player;
    private Scr_Inventory scrInventory;

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        scrInventory = player.GetComponent<Scr_Inventory>();
    }

    public void OnDrop(PointerEventData eventData)
    {
        // Any child means the slot already holds an icon, so the drop is ignored.
        if(transform.childCount != 0)
        {
            return;
        }
        slotItem = eventData.pointerDrag.GetComponent<Scr_ItemUIData>();
        Scr_EQSlot itemSlot = slotItem.myParentSlot.GetComponent<Scr_EQSlot>();

        // Armour and shields are refused by bag slots before anything else happens.
        if (!name.Contains("Bin") && (slotItem.myItem.GetComponent<Scr_Item>().itemType == ItemType.ARMOR || slotItem.myItem.GetComponent<Scr_Item>().itemType == ItemType.SHIELD))
        {
            slotItem = null;
            return;
        }

        if (itemSlot)
        {
            // An item dragged out of an equip slot is unequipped before it is binned or bagged.
            scrInventory.UnEquip(itemSlot.slotSide);
        }

        if (name.Contains("Bin"))
        {
            ToBin(slotItem.myItem.GetComponent<Scr_Item>() , eventData.pointerDrag.gameObject);
        }
        else
        {
            if (itemSlot)
            {
                slotItem.myParentSlot = this.transform;
                // An icon coming from an equip slot was removed from the inventory when it was
                // equipped, so it is added back here.
                scrInventory.AddItemToInventory(slotItem.myItem, false);
            }
            else
            {
                // The bag slot the icon leaves forgets it, unless the icon is dropped back here.
                Scr_ItemUISlot oldSlot = slotItem.myParentSlot.GetComponent<Scr_ItemUISlot>();
                if (oldSlot != this)
                {
                    oldSlot.slotItem = null;
                }
                slotItem.myParentSlot = this.transform;
            }
        }

        
    }

    void ToBin(Scr_Item item, GameObject button)
    {
        // The item goes into the world and out of the inventory before its icon is destroyed.
        scrInventory.DropItem(item);
        scrInventory.RemoveFromInventory(item.gameObject);

        Debug.Log(slotItem.myItem.name + " tutaj");
        Destroy(button.gameObject);
    }

    public void Activate()
    {
        Scr_Consumable item = null;
        if(slotItem)
        {
            item = slotItem.myItem.GetComponent<Scr_Consumable>();
        }

        // Only consumables react: Consume destroys the item, and then the icon, the first child of
        // this slot, is removed.
        if(item)
        {
            Debug.Log("Activated");
            item.Consume(player);
            Destroy(transform.GetChild(0).gameObject);
        }
        
    }
}

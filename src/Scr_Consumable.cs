/*
 * A healing item with two uses: Use throws it away from the holder and removes its inventory icon,
 * while Consume heals the holder by healAmount, takes it out of the inventory and destroys it.
 */
using UnityEngine;

public class Scr_Consumable : Scr_Item
{
    public int healAmount;

    public override bool Use(GameObject instigator, string hand)
    {
        base.Use(instigator , hand);

        Scr_Inventory scrInventory = instigator.GetComponent<Scr_Inventory>();

        // The hand is only checked for being occupied; then the held item is unequipped, this item
        // is dropped and pushed with an impulse of 10 along the facing of the instigator's first
        // child.
        if(hand == "Right")
        {
            if(scrInventory.rightHandItem != null)
            {
                scrInventory.UnEquip("Right");
                scrInventory.DropItem(this);
                gameObject.GetComponent<Rigidbody>().AddForce(instigator.transform.GetChild(0).forward * 10, ForceMode.Impulse);
            }
        }
        else if(hand == "Left")
        {
            if (scrInventory.leftHandItem != null)
            {
                scrInventory.UnEquip("Left");
                scrInventory.DropItem(this);
                gameObject.GetComponent<Rigidbody>().AddForce(instigator.transform.GetChild(0).forward * 10, ForceMode.Impulse);
            }
        }
        Destroy(itemUI);

        print("Consumable thrown");
        return false;
    }

    public void Consume(GameObject instigator)
    {
        Debug.Log("Am nam nam nam");
        instigator.GetComponent<Scr_CharacterStats>().Heal(healAmount);

        Debug.Log("This will work only for player, need to be changed if npc can use");
        instigator.GetComponent<Scr_Inventory>().RemoveFromInventory(gameObject);
        Destroy(gameObject);
    }
    
}

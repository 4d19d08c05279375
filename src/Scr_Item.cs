/*
 * Base for carried items. On Start it links the item to its own object, takes a single child as
 * the second mesh, and swaps to that mesh for items held outside the world. Subclasses override
 * Use, which here only logs and returns false.
 */
using UnityEngine;

public class Scr_Item : MonoBehaviour 
{
    public int itemID;
    public string itemName = "Item Name";
    public string itemDescription = "Description";
    public Sprite icon;
    public GameObject itemMesh;
    public GameObject seccondaryMesh;
    private MeshRenderer itemMeshRend;
    public int price;
    public GameObject itemUI;
    public float weightModifier;
    public ItemType itemType = ItemType.CONSUMABLE;


    protected bool useSuccessful;

    public virtual void Start()
    {
        itemMesh = this.gameObject;
        itemMeshRend = GetComponent<MeshRenderer>();

        // Only exactly one child counts; with none or several, seccondaryMesh keeps whatever value
        // it already had.
        if (transform.childCount == 1)
        {
            seccondaryMesh = transform.GetChild(0).gameObject;
        }

        // An item lying under "Environment" is in the world, as in the armour classes.
        if(transform.parent && !transform.parent.name.Contains("Environment"))
        {
            SwapMesh();
        }
    }


    public virtual bool Use(GameObject instigator, string hand)
    {
        print("Item has been used in " + hand + " hand");
        return false;
    }

    public virtual void SwapMesh()
    {
        // Toggles between the object's own MeshRenderer and the child mesh, and does nothing
        // unless both exist.
        if(!seccondaryMesh)
        {
            return;
        }

        if(!itemMeshRend)
        {
            return;
        }

        if(itemMeshRend.enabled)
        {
            itemMeshRend.enabled = false;
            seccondaryMesh.SetActive(true);
        }
        else
        {
            seccondaryMesh.SetActive(false);
            itemMeshRend.enabled = true;
        }
    }
}

/*
 * An inventory icon that copies one item's data and lets the player drag it between UI slots or
 * out of the UI. While dragged it hangs under the canvas. On release it goes back to myParentSlot,
 * which a slot's OnDrop may have pointed elsewhere, and if released over no UI object it drops the
 * item into the world. Hovering fills the canvas manager's details and stats panels from the
 * fields set by SetItem.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[System.Serializable]
public class Scr_ItemUIData : MonoBehaviour , IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerEnterHandler,IPointerExitHandler
{
   
    public string itemName;
    public string itemDescription = "Default item description";
    public int itemAtk;
    public int itemDef;
    public float itemWeight;
    public int itemQuantaty;
    public Sprite itemIcon;
    public Transform myParentSlot;

    private CanvasManager canvasManager;
    private Transform canvas;

    public GameObject myItem;
    GameObject player;
    private Scr_Inventory scrInventory;

    private void Awake()
    {
        myParentSlot = this.transform.parent;
        // The object three levels up, above the slot and its parent, is used as the canvas.
        canvas = transform.parent.parent.parent;
        transform.position = myParentSlot.transform.position;

        canvasManager = canvas.GetComponent<CanvasManager>();

        player = GameObject.FindGameObjectWithTag("Player");
        scrInventory = player.GetComponent<Scr_Inventory>();
    }

    private void OnEnable()
    {
        transform.position = myParentSlot.transform.position; 
    }

    private void OnDisable()
    {
        canvasManager.itemDetailsPanel.SetActive(false);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        myParentSlot = this.transform.parent;
        // The icon is moved under the canvas for the drag, and raycast blocking is turned off so
        // the slot under the pointer gets the drop instead of the icon.
        this.transform.SetParent(canvas);
        GetComponent<CanvasGroup>().blocksRaycasts = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        transform.position = new Vector3(eventData.position.x, eventData.position.y );
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // The drop handler runs before this, so a slot that accepted the icon has already set
        // myParentSlot to itself.
        this.transform.SetParent(myParentSlot);
        this.transform.position = myParentSlot.transform.position;
        GetComponent<CanvasGroup>().blocksRaycasts = true;

        // Released over no UI object: the item is unequipped if it sat in an equip slot, dropped,
        // removed from the inventory, and then the icon is destroyed.
        if(!EventSystem.current.IsPointerOverGameObject())
        {
            Scr_EQSlot itemSlot = transform.parent.GetComponent<Scr_EQSlot>();
            if(itemSlot)
            {
                scrInventory.UnEquip(itemSlot.slotSide);
                
            }
            scrInventory.DropItem(myItem.GetComponent<Scr_Item>());
            scrInventory.RemoveFromInventory(myItem);

            Debug.Log(myItem.name + " tutaj");
            Destroy(gameObject);
            return;
        }
    }

    public void SetItem(GameObject item)
    {
        Scr_Item scrItem = item.GetComponent<Scr_Item>();

        myItem = item;
        scrItem.itemUI = this.gameObject;

        itemName = scrItem.itemName;
        itemDescription = scrItem.itemDescription;
        itemIcon = scrItem.icon;
        GetComponent<Image>().sprite = itemIcon;
        itemWeight = scrItem.weightModifier;

        Equipment itemEq = item.GetComponent<Equipment>();

        // Attack and defence are copied only for Equipment; other items keep the values these
        // fields already had.
        if(itemEq)
        {
            itemAtk = itemEq.atkModifier;
            itemDef = itemEq.defModifier;
        }
    }

    public void DropItem()
    {
        Debug.Log("Nie pamientam co :P");
    }

    public void OnPointerEnter(PointerEventData pointerEventData)
    {
        GameObject itemDetails = canvasManager.itemDetailsPanel;
        GameObject statsPanel = canvasManager.statsPanel;

        if (itemDetails)
        {
            itemDetails.SetActive(true);
            itemDetails.transform.GetChild(0).GetComponent<Text>().text = itemName;
            itemDetails.transform.GetChild(1).GetComponent<Text>().text = itemDescription;
            if(statsPanel)
            {
                // With atk 5, def 2 and weight 1.5, the text shows 5, 2 and 1.5, with a blank line
                // between each.
                string s = itemAtk + "\n\n" + itemDef + "\n\n" + itemWeight.ToString() ;
                statsPanel.transform.GetChild(0).GetComponent<Text>().text = s;
            }
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        canvasManager.itemDetailsPanel.SetActive(false);
    }
}

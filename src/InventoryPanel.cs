/*
 * Keeps one inventory UI instance. At start it takes the first five children of "InventoryPanel"
 * as slots. AddItemUI fills the first slot that has no children with a new item UI, records the
 * item and the UI object in the lists and hands the UI data to that slot's Scr_ItemUISlot.
 */
using System.Collections.Generic;
using UnityEngine;

public class InventoryPanel : MonoBehaviour
{
	public static InventoryPanel InventoryUIInstance;

	//inventory panel
	GameObject Panel;


	

	public GameObject inventoryItemUIPrefab;




	void Awake()
	{
		if (InventoryUIInstance != null && InventoryUIInstance != this)
		{
			Destroy(this);
		}
		else
		{
			InventoryUIInstance = this;
		}
	}

	//SLOTS - on InventoryPanel
	public List<GameObject> SlotItems; 
	public List<GameObject> UIitemSlots;
	public List<GameObject> UIitems;

    public Sprite defaultIcon;

	// Use this for initialization
	void Start()
	{
		Panel = transform.Find("InventoryPanel").gameObject;

		// The count is fixed at five, so a panel with fewer children makes GetChild throw.
		for (int slots = 0; slots < 5; slots++)
		{
			UIitemSlots.Add(Panel.transform.GetChild(slots).gameObject);
		}
	}

	public void AddItemUI(GameObject item)
	{
		for (int slotsCounter = 0; slotsCounter < UIitemSlots.Count; slotsCounter++)
		{
			// A slot is empty when it has no child transforms. When all slots are full, the item
			// gets no UI and none of the lists change.
			if (UIitemSlots[slotsCounter].transform.childCount == 0)
			{
				GameObject itemUI = Instantiate(inventoryItemUIPrefab, Panel.transform.GetChild(slotsCounter).transform.position, Panel.transform.GetChild(slotsCounter).transform.rotation, Panel.transform.GetChild(slotsCounter));
				Scr_ItemUIData uidata = itemUI.GetComponent<Scr_ItemUIData>();
				uidata.SetItem(item);
				UIitems.Add(uidata.myItem);
				SlotItems.Add(uidata.gameObject);
				UIitemSlots[slotsCounter].GetComponent<Scr_ItemUISlot>().slotItem = uidata;

				break;
			}
		}
	}
}

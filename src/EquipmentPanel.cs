/*
 * Keeps one equipment UI instance and finds its four slot buttons by child name under
 * "EquipmentPanel". The panel is shown only while Left Alt is held. AddItemUI picks a slot button
 * from a side string, instantiates the item UI prefab as that button's child and stores both the
 * item and its UI data on the button's Scr_EQSlot.
 */
using UnityEngine;
using UnityEngine.UI;

public class EquipmentPanel : MonoBehaviour
{
	/// <summary>
	/// Set in Awake. A later duplicate destroys only its own component, not its GameObject.
	/// </summary>
	public static EquipmentPanel EquipmentUIInstance;

	//inventory panel
	GameObject Panel;
	GameObject player;

	public Button leftHandB;
	public Button rightHandB;
	public Button helmetB;
	public Button armorB;

	public Sprite defaultIcon;
	public GameObject inventoryItemUIPrefab;




	void Awake()
	{
		if (EquipmentUIInstance != null && EquipmentUIInstance != this)
		{
			Destroy(this);
		}
		else
		{
			EquipmentUIInstance = this;
		}
	}

	// Use this for initialization
	void Start()
	{
		player = GameObject.FindGameObjectWithTag("Player");
		// These lookups overwrite any buttons assigned in the Inspector. A missing child name
		// throws when the null result is dereferenced.
		Panel = transform.Find("EquipmentPanel").gameObject;
		leftHandB = Panel.transform.Find("LeftHandItemButton").GetComponent<Button>();
		rightHandB = Panel.transform.Find("RightHandItemButton").GetComponent<Button>();
		helmetB = Panel.transform.Find("HeadItemButton").GetComponent<Button>();
		armorB = Panel.transform.Find("BodyItemButton").GetComponent<Button>();

		Panel.SetActive(false);
	}

	// Update is called once per frame
	void Update()
	{
		// GetKey is true on every frame the key is held. The else-if stops SetActive(false) from
		// being called on every frame after the panel is already hidden.
		if (Input.GetKey(KeyCode.LeftAlt))
		{
			Panel.SetActive(true);
		}
		else if (Panel.activeSelf)
		{
			Panel.SetActive(false);
		}
	}

	/// <summary>
	/// side must be exactly "Left", "Right", "Helmet" or "Armor", with matching case, and any other
	/// value does nothing. Earlier children of the button are left in place, and the Scr_EQSlot
	/// fields end up pointing at the latest call's item and UI.
	/// </summary>
	public void AddItemUI(GameObject item, string side)
	{
		switch (side)
		{
			case "Left":
				// The UI copy is created at the button's position and rotation and parented to it,
				// so it sits on the slot.
				GameObject leftHandItemUI = Instantiate(inventoryItemUIPrefab, leftHandB.transform.position, leftHandB.transform.rotation, leftHandB.transform);
				Scr_ItemUIData _leftHandUIData = leftHandItemUI.GetComponent<Scr_ItemUIData>();
				_leftHandUIData.SetItem(item);
				leftHandB.GetComponent<Scr_EQSlot>().item = item;
				leftHandB.GetComponent<Scr_EQSlot>().slotItem = _leftHandUIData;
				break;
			case "Right":
				GameObject rightHandItemUI = Instantiate(inventoryItemUIPrefab, rightHandB.transform.position, rightHandB.transform.rotation, rightHandB.transform);
				Scr_ItemUIData _rightHandUIData = rightHandItemUI.GetComponent<Scr_ItemUIData>();
				_rightHandUIData.SetItem(item);
				rightHandB.GetComponent<Scr_EQSlot>().item = item;
				rightHandB.GetComponent<Scr_EQSlot>().slotItem = _rightHandUIData;
				break;
			case "Helmet":
				GameObject helmetItemUI = Instantiate(inventoryItemUIPrefab, helmetB.transform.position, helmetB.transform.rotation, helmetB.transform);
				Scr_ItemUIData _helmetUIData = helmetItemUI.GetComponent<Scr_ItemUIData>();
				_helmetUIData.SetItem(item);
				helmetB.GetComponent<Scr_EQSlot>().item = item;
				helmetB.GetComponent<Scr_EQSlot>().slotItem = _helmetUIData;
				break;
			case "Armor":
				GameObject armorItemUI = Instantiate(inventoryItemUIPrefab, armorB.transform.position, armorB.transform.rotation, armorB.transform);
				Scr_ItemUIData _armorUIData = armorItemUI.GetComponent<Scr_ItemUIData>();
				_armorUIData.SetItem(item);
				armorB.GetComponent<Scr_EQSlot>().item = item;
				armorB.GetComponent<Scr_EQSlot>().slotItem = _armorUIData;
				break;
		}
	}
}

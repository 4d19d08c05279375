/*
 * Fills the shop panel with one purchase button per item prefab when it opens, and destroys those
 * buttons when it closes. The player's money label is refreshed from Scr_LittleKnightStats.
 * OpenWindow and CloseWindow must alternate, or the buttons pile up.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopManager : MonoBehaviour
{
    GameObject Panel;
    GameObject itemsPanel;

    public GameObject[] shopListItems;

    public Button buttonPrefab;

    public Text money;

    private Scr_LittleKnightStats scrStats;

    // Start is called before the first frame update
    void Start()
    {
        // Requires an object tagged Player that has Scr_LittleKnightStats.
        scrStats = GameObject.FindGameObjectWithTag("Player").GetComponent<Scr_LittleKnightStats>();
        Panel = transform.Find("ShopPanel").gameObject;
        itemsPanel = Panel.transform.Find("ItemsPanel").gameObject;

        money = Panel.transform.Find("PlayersMoney").GetComponent<Text>();

        Panel.SetActive(false);
    }


    public void OpenWindow()
    {
        for (int i = 0; i < shopListItems.Length; i++)
        {
            Button tempButton = Instantiate(buttonPrefab);
            tempButton.transform.SetParent(itemsPanel.transform);
            tempButton.image.sprite = shopListItems[i].GetComponent<Scr_Item>().icon;
            tempButton.transform.GetChild(0).GetComponent<Text>().text = shopListItems[i].GetComponent<Scr_Item>().price.ToString();
            // Each button keeps the prefab it sells, which ShopPurchaseButton.Buy uses.
            tempButton.GetComponent<ShopPurchaseButton>().prefab = shopListItems[i];
            tempButton.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        }
        UpdateMoney();
        Panel.SetActive(true);
    }

    public void UpdateMoney()
    {
        money.text = scrStats.money.ToString();
    }

    public void CloseWindow()
    {
        for (int i = 0; i < itemsPanel.transform.GetChildCount(); i++)
        {
            // Destroy is deferred, so the child count and indices stay valid during the loop.
            Destroy(itemsPanel.transform.GetChild(i).gameObject);
        }

        Panel.SetActive(false);
    }

}

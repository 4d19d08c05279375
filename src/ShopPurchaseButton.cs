/*
 * Buys the linked prefab when the player has enough money: the price is subtracted, the shop label
 * is refreshed, and the item spawns above the player.
 */
using UnityEngine;

public class ShopPurchaseButton : MonoBehaviour
{
    public GameObject prefab;


    public void Buy()
    {
        int price = prefab.GetComponent<Scr_Item>().price;
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player.GetComponent<Scr_LittleKnightStats>().money >= price)
        {
            player.GetComponent<Scr_LittleKnightStats>().money -= price;
            // The ShopManager sits three parents up: button, ItemsPanel, ShopPanel, manager.
            transform.parent.parent.parent.GetComponent<ShopManager>().UpdateMoney();
            Instantiate(prefab, GameObject.FindGameObjectWithTag("Player").transform.position + Vector3.up, Quaternion.identity);
        }

    }

}

/*
 * A plant that regrows. Every 10 seconds, GrowFood adds 10 to growingProcess, swaps foliage stages
 * at 30 and 60, and shows the food at 100, where the timer stops. Only a fully grown plant takes
 * damage. Its death spawns foodAmount food objects, resets health and growth, and restarts the
 * timer.
 */
using UnityEngine;

public class Scr_FoodPlantPileStats : Scr_CharacterStats
{
    public GameObject foodPrefab; //News are reading from the prefab itself - changing name etc.

    public GameObject folliage01, folliage02; //2 Stage of growth
    GameObject foodMesh;
    public int foodAmount;
    public int growingProcess;

    // Use this for initialization
    public override void Start()
    {
        base.Start();
        folliage01.SetActive(false);
        folliage02.SetActive(false);
        // The shown food is a parented copy with no physics, no collider and no consumable. The
        // real food objects are spawned in Die.
        foodMesh = Instantiate(foodPrefab, transform.position, foodPrefab.transform.rotation);
        foodMesh.GetComponent<Rigidbody>().isKinematic = true;
        foodMesh.GetComponent<Rigidbody>().useGravity = false;
        foodMesh.GetComponent<Scr_Consumable>().enabled = false;
        foodMesh.GetComponent<BoxCollider>().enabled = false;
        foodMesh.transform.parent = transform; //Food is Child of tree
        foodMesh.SetActive(false);
        InvokeRepeating("GrowFood", 10f, 10f);
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.N))
        {//Test
            GrowFood();
        }
    }

    void GrowFood()
    {
        growingProcess += 10;

        // Only exact values act, so growth must stay a multiple of 10. From 0, the third call
        // shows stage one, the sixth stage two and the tenth the food.
        switch (growingProcess)
        {
            case 30:
                {
                    folliage01.SetActive(true);
                    folliage02.SetActive(false);
                }
                break;
            case 60:
                {
                    folliage01.SetActive(false);
                    folliage02.SetActive(true);
                }
                break;
            case 100:
                {
                    foodMesh.SetActive(true);
                    folliage01.SetActive(false);
                    folliage02.SetActive(false);
                    CancelInvoke();
                }
                break;
        }
    }

    public override void TakeDmg(int amount, string _effects, GameObject attacker = null)
    {
        if (growingProcess >= 100)
            base.TakeDmg(amount, _effects, attacker);
    }

    /// <summary>
    /// This replaces the base death, so no death animation plays and the plant stays in place.
    /// </summary>
    public override void Die()
    {
        foodMesh.SetActive(false);
        growingProcess = 0;
        InvokeRepeating("GrowFood", 10f, 10f);

        for (int i = 0; i < foodAmount; i++)
        {
            GameObject food = Instantiate(foodPrefab, transform.position + Vector3.up / 4, Quaternion.identity);
            food.GetComponent<Rigidbody>().AddForce(Vector3.up * 300);
        }

        currentHealth = maxHealth;
    }
}

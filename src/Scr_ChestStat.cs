/*
 * After the base death handling, the chest tosses each prefab in drops forward and up from its
 * first child, one every half second.
 */
using UnityEngine;

public class Scr_ChestStat : Scr_CharacterStats
{
    public GameObject[] drops;
    Transform spawnPoint;
    /// <summary>
    /// Index of the next drop. DropItems calls itself again until every drop is spawned, then
    /// removes this script.
    /// </summary>
    int i;

    public override void Start()
    {
        base.Start();
        spawnPoint = transform.GetChild(0);
        i = 0;
    }

    public override void Die()
    {
        base.Die();
        Invoke("DropItems", 1f);
    }

    private void DropItems()
    {
        if (i < drops.Length)
        {
            spawnPoint.localEulerAngles = new Vector3(0, Random.Range(-45f,45f),0);
            GameObject item = Instantiate(drops[i] , spawnPoint.position, spawnPoint.rotation);
            item.GetComponent<Rigidbody>().AddForce(spawnPoint.forward * 80 + Vector3.up * 120);
            Invoke("DropItems", 0.5f);
            i++;
        }
        else
            Destroy(this);
    }
}

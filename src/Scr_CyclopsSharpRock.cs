/*
 * Lowers the rock step by step until it reaches height 0. It then removes its indicator, spawns a
 * crack effect at ground level for five seconds, and makes its collider solid. While the collider
 * is still a trigger, any character with stats it touches takes 50 damage.
 */
using UnityEngine;

public class Scr_CyclopsSharpRock : MonoBehaviour
{
    public GameObject crackPS;
    public GameObject indicatorPS;

    public void DropRock()
    {
        if(this.transform.position.y > 0)
        {
            transform.Translate(new Vector3(0, -10, 0) * Time.deltaTime, Space.World);
            // Re-invokes itself so the descent continues each step until y is no longer above 0.
            Invoke("DropRock", 0.01f);
        }
        else
        {
            Destroy(indicatorPS);
            GameObject tempPS = Instantiate(crackPS, new Vector3(transform.position.x, 0, transform.position.z), Quaternion.identity);
            Destroy(tempPS, 5);
            // Turning the trigger off makes the landed rock a solid obstacle and stops further
            // trigger damage.
            GetComponent<BoxCollider>().isTrigger = false;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        Scr_CharacterStats player = other.gameObject.GetComponent<Scr_CharacterStats>();
        if(player)
        {
            player.TakeDmg(50, string.Empty);
        }
    }
}

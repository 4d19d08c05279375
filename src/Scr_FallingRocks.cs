/*
 * On its first collision, deals 10 damage to any character hit and leaves a crack effect for five
 * seconds. It then freezes the rigidbody and removes this component, so it only acts once.
 */
using UnityEngine;

public class Scr_FallingRocks : MonoBehaviour
{
    public GameObject crackPS;

    private void OnCollisionEnter(Collision other)
    {
        Scr_CharacterStats character = other.gameObject.GetComponent<Scr_CharacterStats>();
        if(character)
        {
            character.TakeDmg(10, string.Empty);
        }
        GameObject tempPS = Instantiate(crackPS, transform.position, Quaternion.identity);
        Destroy(tempPS, 5);

        GetComponent<Rigidbody>().isKinematic = true;
        Destroy(this);
    }
}

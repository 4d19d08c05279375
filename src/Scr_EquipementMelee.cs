/*
 * A close-range weapon whose Use damages characters in a small sphere in front of the instigator
 * and plays its sound only when something was hit.
 */
using UnityEngine;

public class Scr_EquipementMelee : Scr_EquipmentWeapon 
{
    public override bool Use(GameObject instigator, string hand)
    {
        base.Use(instigator , hand);
        useSuccessful = false;
        Scr_CharacterStats instigatorStats = instigator.GetComponent<Scr_CharacterStats>();

        // The centre is a third of a unit up and 0.4 ahead (1.2 divided by 3) along the facing of
        // the instigator's first child, with a radius of 0.3.
        Collider[] hitColliders = Physics.OverlapSphere(instigator.transform.position + (Vector3.up/3) + (instigator.transform.GetChild(0).transform.forward * 1.2f)/3, 0.3f);

        for (int i = 0; i < hitColliders.Length; i++)
        {
            if(hitColliders[i].gameObject.CompareTag(instigator.tag) == false)
            {
                Scr_CharacterStats enemyStats = hitColliders[i].GetComponent<Scr_CharacterStats>();

                if(enemyStats)
                {
                    enemyStats.TakeDmg(instigatorStats.atk.GetBaseValue() + atkModifier, string.Empty, instigator);
                    useSuccessful = true;
                }
            }
            else if(hitColliders[i].gameObject.CompareTag("Destroyable"))
            {
                // Reached only for colliders that share the instigator's tag, so it applies when
                // that tag is Destroyable; damage here is atk.GetValue with no attacker and no
                // modifier.
                Scr_CharacterStats enemyStats = hitColliders[i].GetComponent<Scr_CharacterStats>();

                if (enemyStats)
                {
                    enemyStats.TakeDmg(instigatorStats.atk.GetValue() , string.Empty, null);
                    useSuccessful = true;
                }
            }
        }

        if(useSuccessful)
        {
            audio.Play();
        }
        return useSuccessful;
    }

    private void OnDrawGizmosSelected()
    {
    }
}

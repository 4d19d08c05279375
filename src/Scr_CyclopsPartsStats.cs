/*
 * Stats for a boss body part. Damage it takes is forwarded to the main boss stats, and while the
 * boss AI is attacking, any character it collides with takes 10 damage.
 */
using UnityEngine;

public class Scr_CyclopsPartsStats : Scr_CharacterStats
{
    public Scr_CyclopsStats scrStats;
    public Scr_CyclopsBossAI scrAI;

    public override void TakeDmg(int amount, string _effects, GameObject attacker = null)
    {
        if(scrStats)
        {
            scrStats.TakeDmg(amount, string.Empty);
        }
        else
        {
            // Without linked main stats, the part removes its own stats component on the first
            // hit.
            Destroy(this);
        }
    }
    

    private void OnCollisionEnter(Collision other)
    {
        if(scrAI.isAttacking)
        {
            Scr_CharacterStats targetStats = other.gameObject.GetComponent<Scr_CharacterStats>();
            if (targetStats)
            {
                targetStats.TakeDmg(10, string.Empty);
            }
        }
    }
}

/*
 * Boss health: damage lowers currentHealth, and at zero or below Die switches the boss AI into its
 * final attack phase.
 */
using UnityEngine;

public class Scr_CyclopsStats : Scr_CharacterStats
{
    public override void TakeDmg(int amount, string _effects, GameObject attacker = null)
    {
        currentHealth -= amount;
        if (currentHealth <= 0)
        {
            Die();
        }
    }

    public override void Die()
    {
        GetComponent<Scr_CyclopsBossAI>().isFinalAttack = true;
    }
}

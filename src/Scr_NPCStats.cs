using UnityEngine;
/// <summary>
/// Little more advanced character stats
/// </summary>
public class Scr_NPCStats : Scr_CharacterStats
{
    /// <summary>
    /// An Immortal NPC is restored to full health instead of dying.
    /// </summary>
    public bool Immortal; //For choosing character role at the start, set to true if is alive and that's that.

    /// <summary>
    /// Function is here to pass attacker info if he is fight with the character.
    /// </summary>
    public override void TakeDmg(int amount, string _effects, GameObject attacker = null)
    {
        // The AI is told about every hit, including ones taken while dead.
        base.TakeDmg(amount, _effects, attacker);
        CharacterAI ai = GetComponent<CharacterAI>();

        if (ai)
        {
            ai.Attacked(attacker);
        }
    }

    public override void Die()
    {
        if (Immortal)
        {
            currentHealth = maxHealth;
            return;
        }

        base.Die();


        // A mortal NPC needs a CharacterAI and a CapsuleCollider, or its death throws.
        CharacterAI ai = GetComponent<CharacterAI>();
        ai.BubbleSpechEnabled(false);
        GetComponent<CapsuleCollider>().enabled = false;
        ai.enabled = false;
        // The NavMeshAgent is destroyed rather than disabled, so a dead NPC never moves again.
        Destroy(GetComponent<UnityEngine.AI.NavMeshAgent>());
        Scr_AI_Inventory inv = GetComponent<Scr_AI_Inventory>();
        if (inv)
            inv.DropAllInventoryItems();

        // A kill is credited to the player only when the last hit came from the object tagged
        // "Player".
        if (attacker && attacker.CompareTag("Player"))
            AllertPlayerAboutDeath();

        enabled = false;
    }
}

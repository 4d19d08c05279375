/*
 * Enemy stats that can revive. Each death disables the box collider, the navmesh agent, the AI and
 * the stats. While resCount is above zero, Resurrect turns them back on at full health 6 s later.
 * Only the last death alerts the player, when the killer is tagged Player, and drops the
 * inventory.
 */
using UnityEngine;

public class Scr_SkeletonStats : Scr_CharacterStats
{

	public int resCount = 3;

	/// <summary>
	/// Damage counts only when an Scr_AI_Enemy is present, and that AI is then told who attacked.
	/// Without one, the hit is ignored.
	/// </summary>
	public override void TakeDmg(int amount,string _effects,GameObject attacker =null)
	{
		Scr_AI_Enemy enemy = GetComponent<Scr_AI_Enemy>();
		if (enemy)
		{
			base.TakeDmg(amount,_effects,attacker);
			enemy.Attacked(attacker);
		}
	}

	public override void Die()
	{
		base.Die();

		GetComponent<BoxCollider>().enabled = false;
		GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
		GetComponent<Scr_AI_Enemy>().enabled = false;


		// With resCount 3 the skeleton comes back three times, and the fourth death is final.
		if (resCount > 0)
		{
			resCount--;
			Invoke("Resurrect", 6f);
		}
		else
		{
			//for quests
			if (attacker != null)
			{
				if (attacker.CompareTag("Player"))
				{
					AllertPlayerAboutDeath();

				}
			}

			//dropping items
			Scr_AI_Inventory inventroy = GetComponent<Scr_AI_Inventory>();
			if (inventroy)
			{
				inventroy.DropAllInventoryItems();
			}
		}

		// Resurrect turns this stats component back on, along with the collider, the agent and the
		// AI.
		GetComponent<Scr_CharacterStats>().enabled = false;

	}

	void Resurrect()
	{
		GetComponent<Scr_CharacterStats>().enabled = true;
		currentHealth = maxHealth;
		animCtrl.SetTrigger("Resurrect");
		GetComponent<BoxCollider>().enabled = true;
		GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
		GetComponent<Scr_AI_Enemy>().enabled = true;
	}

}

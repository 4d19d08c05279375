/*
 * A training dummy passes each hit on as zero damage, so the base rules remove 1 health per hit.
 */
using UnityEngine;

public class Scr_TrainDummyStats : Scr_CharacterStats
{
    public override void TakeDmg(int amount, string _effects, GameObject attacker = null)
    {
        base.TakeDmg(0, _effects, attacker);
    }
}

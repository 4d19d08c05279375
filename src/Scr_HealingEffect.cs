using UnityEngine;

/// <summary>
/// Adds 10 HP per second for up to five ticks, never past maxHealth; it stops early once health
/// reaches maxHealth.
/// </summary>
public class Scr_HealingEffect : Effector
{
    private void Start()
    { 
        scrStats = GetComponent<Scr_CharacterStats>();

        if (scrStats)
        {           
            InvokeRepeating("Effect", 1f, 1f);
        }
        else
        {
            StartCoroutine(KillAffector());
        }
    }

    public override void Effect()
    {
        if (scrStats.currentHealth >= scrStats.maxHealth)
        {
            scrStats.currentHealth = scrStats.maxHealth; //Fucking Prevention
            Destroy(this);
            return;
        }
            
        counter--;
        scrStats.Heal(10);
        if (counter <= 0)
            Destroy(this);
    }
}

using UnityEngine;

/// <summary>
/// Adds 10 HP per second for up to five ticks; it stops early once health reaches maxHealth and
/// clamps any overshoot then.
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
        // Health can pass maxHealth by up to 9 after a tick; it is clamped on the next tick.
        if (scrStats.currentHealth >= scrStats.maxHealth)
        {
            scrStats.currentHealth = scrStats.maxHealth; //Fucking Prevention
            Destroy(this);
            return;
        }
            
        counter--;
        scrStats.currentHealth += 10;
        if (counter <= 0)
            Destroy(this);
    }
}

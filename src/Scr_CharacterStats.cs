using UnityEngine;

/// <summary>
/// Base script which manage all chacacter stats, can be inherited.
/// </summary>
public class Scr_CharacterStats : MonoBehaviour
{
    public int characterID = -1; //0 is Player, Skeleton is 1000. Each other character has new ID
    public int maxHealth = 100;                          // maximum health value for the character
    public int currentHealth;                            // value for the players current health    

    public Stat atk; //Damage given
    public Stat def; //Damage taken

    public Animator animCtrl;

    protected GameObject attacker;

    /// <summary>
    /// Current health will be max health at start
    /// Virtual to be inherited and then modified.
    /// </summary>
    public virtual void Start()
    {
        animCtrl = GetComponent<Animator>();

        currentHealth = maxHealth;
    }

    /// <summary>
    /// Take damage if self.current health is bigger than 0.
    /// Virtual to be inherited and then modified.
    /// </summary>
    public virtual void TakeDmg(int amount, string _effects, GameObject attacker = null)
    {
        // Health 0 or below marks a character as dead; hits are ignored from then on.
        if (currentHealth < 1) //Dead things cannot take dmg
            return;

        // For example 20 damage against def 5 gives 15.
        int dmgOutput = amount - def.GetValue();

        //Are not that important from gameplay
        if (attacker && animCtrl && currentHealth > dmgOutput)
        {
            Vector3 attackerPosition = transform.InverseTransformPoint(attacker.transform.position);

            // A hit from behind, in the target's local space, adds the raw amount again, e.g. 20 -
            // 5 + 20 = 35.
            if (attackerPosition.z < 0)
            {
                dmgOutput += amount;
                if (currentHealth > dmgOutput)
                {
                    animCtrl.SetTrigger("BackDmg");
                }
            }
            else if (attackerPosition.z > 0 && currentHealth > dmgOutput)
            {
                animCtrl.SetTrigger("FrontDmg");
            }
        }

        // Every hit costs at least 1 HP, however high defense is.
        dmgOutput = Mathf.Clamp(dmgOutput, 0, int.MaxValue);

        if (dmgOutput <= 0)
            dmgOutput = 1;

    
        currentHealth -= dmgOutput;
        // Recorded so Die overrides can tell who dealt the last hit.
        this.attacker = attacker;

        if (currentHealth <= 0)
        {
            Die();
        }
    }

    /// <summary>
    /// Restore a specified amount of current health points for the character.
    /// Virtual to be inherited and then modified.
    /// </summary>       
    public virtual void Heal(int amount)
    {
        currentHealth += amount;

        if (currentHealth > maxHealth)
            currentHealth = maxHealth;
    }

    /// <summary>
    /// Equipment has changed. Called by invetory class.
    /// Virtual to be inherited and then modified.
    /// </summary>   
    public virtual void OnEqChange(Equipment newEq, Equipment oldEq)
    {
    }
    /// <summary>
    /// Inventory weight has changed. Called by invetory class, related to player.
    /// Virtual to be inherited and then modified.
    /// </summary>  
    public virtual void InventoryWeightChange(Scr_Item newItem = null, Scr_Item oldItem = null)
    {
    }

    /// <summary>
    /// Death.
    /// Virtual to be inherited and then modified.
    /// </summary> 
    public virtual void Die()
    {
        // Stops all pending Invokes on this component, including effect ticks started here.
        CancelInvoke();

        // Waits out the length of the state currently playing, not the death clip, before
        // confirming.
        float animationLength = animCtrl.GetCurrentAnimatorStateInfo(0).length;

        animCtrl.SetTrigger("Death");

        Invoke("DeathConfirm", animationLength);        
    }

    /// <summary>
    /// Recursive function to make sure the death animation is playing.
    /// </summary>
    private void DeathConfirm()
    {
        // Only the first Effector found is cleared.
        Effector affector = GetComponent<Effector>();
        if (affector)
            StartCoroutine(affector.KillAffector());

        // Triggers Death again every 0.1 s until state layer 0 reports "Death", which covers a
        // trigger that was missed.
        if (!animCtrl.GetCurrentAnimatorStateInfo(0).IsName("Death"))
        {
            animCtrl.SetTrigger("Death");
            Invoke("DeathConfirm", 0.1f);
        }
    }

    /// <summary>
    /// Debug function to simply check if events are happening.
    /// </summary>
    public void AllertPlayerAboutDeath()
    {//Debug for now.
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player)
        {
            Scr_LittleKnightStats playerStats = player.GetComponent<Scr_LittleKnightStats>();
            if (playerStats)
            {
                playerStats.charactersKilled.Add(characterID);
            }
        }
    }
}

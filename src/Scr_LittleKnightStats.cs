using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Player stats. Drives the HP, strength and weight UI, found by object name in Start, so those UI
/// objects must exist in the scene.
/// </summary>
public class Scr_LittleKnightStats : Scr_CharacterStats
{
    public GameObject soul;

    public int money;
    public int strength;
    float weight;
    public float strengthProcess;

    Scr_PlayerCtrl scrCtrl;
    Image HPFill, StrengthFill, WeigthFill;
    Text strengthTxt, weigthTxt;
    Scr_PlayerAnimator scrAnimCtrl;
    public List<int> charactersKilled = new List<int>();

    public override void Start()
    {
        base.Start();
        StrengthFill = GameObject.Find("StrengthFill").GetComponent<Image>(); //UI
        StrengthFill.fillAmount = strengthProcess;
        HPFill = GameObject.Find("HPFill").GetComponent<Image>(); //UI
        // HP fill is always divided by 100, not maxHealth.
        HPFill.fillAmount = currentHealth / 100f;
        WeigthFill = GameObject.Find("WeigthFill").GetComponent<Image>(); //UI
        // With strength 0 this divides a float by zero and gives infinity or NaN instead of
        // throwing.
        WeigthFill.fillAmount = weight / strength;
        scrAnimCtrl = GetComponent<Scr_PlayerAnimator>();
        strengthTxt = GameObject.Find("StrengthTxt").GetComponent<Text>(); //UI
        strengthTxt.text = strength.ToString();
        weigthTxt = GameObject.Find("WeigthTxt").GetComponent<Text>(); //UI
        weigthTxt.text = weight.ToString();
        scrCtrl = GetComponent<Scr_PlayerCtrl>();
        if (!animCtrl)
            animCtrl = transform.GetChild(0).gameObject.GetComponent<Animator>();

    }

    /// <summary>
    /// An equipment swap adds the new item's modifiers before removing the old one's; either item
    /// may be null.
    /// </summary>
    public override void OnEqChange(Equipment eq = null, Equipment oldEq = null)
    {
        if (eq != null)
        {
            def.AddModifier(eq.defModifier);
            atk.AddModifier(eq.atkModifier);
            weight += eq.weightModifier;
        }

        if (oldEq != null)
        {
            def.RemoveModifier(oldEq.defModifier);
            atk.RemoveModifier(oldEq.atkModifier);
            weight -= oldEq.weightModifier;
        }

        OverweightCheck();

    }

    public override void InventoryWeightChange(Scr_Item newItem = null, Scr_Item oldItem = null)
    {//There was a BUg. New item could be higher than old if created in 1 frame. Prob related to fps.

        if (newItem) weight += newItem.weightModifier;
        if (oldItem) weight -= oldItem.weightModifier;
        OverweightCheck();

    }

    private void OverweightCheck()
    {
        // Reaching strength counts as overweight, so weight equal to strength is already
        // overweight.
        if (weight >= strength)
        {
            scrAnimCtrl.OverWeightAnim(true);
            WeigthFill.color = Color.red;
        }
        else
        {
            scrAnimCtrl.OverWeightAnim(false);
            WeigthFill.color = Color.white;
        }

        CalculateMoveSpeed();
        UpdateWeigthUI();

    }

    public override void TakeDmg(int amount, string _effects, GameObject attacker = null)
    {
        // base.enabled is this component's own enabled flag, which Die turns off, so a dead player
        // ignores hits.
        if (!base.enabled)
            return;

        //Check if the player is blocking
        if (attacker)
        {
            // Recorded even for blocked hits, so Save still sees the attacker.
            this.attacker = attacker;
            Vector3 attackerPosition = scrCtrl.mesh.transform.InverseTransformPoint(attacker.transform.position);

            // Blocking a hit from the front costs 10 stamina and no HP, and needs more than 10
            // stamina.
            if (attackerPosition.z > 0 && scrCtrl.isBlocking && scrCtrl.stamina > 10) //Attack came from the front.
            {
                scrCtrl.stamina -= 10;
                animCtrl.SetTrigger("FrontDmg");
                return;
            }
        }

        int dmgOutput = amount - def.GetValue();

        //Play back or front animation. Cannot play back animation if not going to die after get hit
        if (attacker && animCtrl && currentHealth > dmgOutput)
        {
            Vector3 attackerPosition = scrCtrl.mesh.transform.InverseTransformPoint(attacker.transform.position);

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

        dmgOutput = Mathf.Clamp(dmgOutput, 0, int.MaxValue);

        if (dmgOutput <= 0)
            dmgOutput = 1;

        currentHealth -= dmgOutput;

        HPFill.fillAmount = currentHealth / 100f;

        if (currentHealth <= 0)
        {
            Die();
        }
    }

    private void CalculateMoveSpeed()
    {
        // Weight is truncated; speed is strength minus weight, clamped to 0..2, e.g. strength 10
        // and weight 9.5 gives 1.
        int calcMoveSpeed = strength - (int)weight;
        calcMoveSpeed = Mathf.Clamp(calcMoveSpeed, 0, 2);
        Debug.Log("This need improvement!");
        GetComponent<Scr_PlayerCtrl>().moveSpeed = calcMoveSpeed;
    }

    public override void Heal(int amount)
    {
        base.Heal(amount);

        HPFill.fillAmount = currentHealth / 100f;
    }

    public override void Die()
    {
        // The collider is switched off on death, so a second Die call returns here.
        if (!GetComponent<BoxCollider>().enabled)
            return;

        base.Die();

        GetComponent<BoxCollider>().enabled = false;
        GetComponent<Scr_CharacterStats>().enabled = false;
        scrCtrl.enabled = false;
        GetComponent<Rigidbody>().useGravity = false;
        GetComponent<Rigidbody>().isKinematic = true;
        scrAnimCtrl.enabled = false;

        Instantiate(soul, transform.position, Quaternion.identity);
    }

    public void UpdateStrengthUI()
    {
        StrengthFill.fillAmount = strengthProcess;
        strengthTxt.text = strength.ToString();
    }

    void UpdateWeigthUI()
    {
        WeigthFill.fillAmount = weight / strength;
        weigthTxt.text = weight.ToString();
    }

    //Save recovers both hp cased by character themselfs and restores strength(to only first or two stat, it doesn't matter)
    public void Save()
    {
        // An attacker who is farther than 7 units away, or has no stats, is forgotten.
        bool attackerIsHere = CheckForAttackerInRange();
        GetComponent<Scr_PlayerCtrl>().stamina = 100; //Should be refreshed every time anyway, but still wanna be sure.

        if (!attackerIsHere)
        {
            attacker = null;
        }


        // With an attacker near, any pending Invokes are cancelled and control comes back at once.
        if (attacker)
        {//Couldn't save coz there is an attacker near you! Blyat!
            CancelInvoke();
            SaveScrInvoke();
            SaveAnimInvoke();
        }
        else
        {//You can save even if at peak of your hp, it's increasing strenght stat
            scrCtrl.enabled = false;
            HPFill.fillAmount = currentHealth / 100f;

            // Only one healing effect at a time.
            if (!GetComponent<Scr_HealingEffect>())
                gameObject.AddComponent<Scr_HealingEffect>();

            if (currentHealth < maxHealth) //We will save again if current
            {//No strenght if healing at the peak hp!!!!
                // Runs Save again every second until health is full, keeping input off meanwhile.
                Invoke("Save", 1);
            }
            else
            {
                // A strength point is gained only on a save taken at full health with
                // strengthProcess at 1 or more.
                if (strengthProcess >= 1)
                {
                    strength += 1; //Not strength but maybe can be replaced by this strenght
                    // Strength rises by 1 here, so speed, the weight bar and the overweight limit
                    // are recomputed.
                    atk.AddToBaseValue(1);
                    strengthProcess = 0;
                    UpdateStrengthUI();
                    OverweightCheck();
                }

                // Input returns 4 s after a save at full health, and the bed animation ends after
                // 1 s.
                Invoke("SaveScrInvoke", 4); //New save is needed to work with script like save and heal effect scripts. Them will not repeat again till scrCtrl is turned off
                Invoke("SaveAnimInvoke", 1); //Disabling Scr_CtrlInput blocks animations, this is simply delays the close animation - couse also need something like "exit bed" animation

            }

        }
    }

    void SaveScrInvoke()
    {
        scrCtrl.enabled = true;
    }

    void SaveAnimInvoke()
    {
        animCtrl.SetBool("BedStatus", false);
    }

    bool CheckForAttackerInRange()
    {
        bool attackerIsHere = false;

        if (attacker)
        {
            Scr_CharacterStats stats = attacker.GetComponent<Scr_CharacterStats>();

            if (stats == null)
                return false;

            float distance = Vector3.Distance(transform.position, attacker.transform.position);
            if (distance < 7)
            {
                attackerIsHere = true;
            }
        }
        return attackerIsHere;
    }
}

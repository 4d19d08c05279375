using UnityEngine;



/// <summary>
/// Hostile character. It targets "NPC" and "Player" tags, and the empty third tag stays as set.
/// </summary>
public class Scr_AI_Enemy : CharacterAI {
    // initialization for class variables

    //PROTECTED FUNCTIONS
    // Use this for initialization
    protected override void Start() {
        //call base to get the items
        base.Start();
        //setup enemy tags
        myEnemyTag1 = "NPC";
        myEnemyTag2 = "Player";
    }

    /// <summary>
    /// Hides the base Update rather than overriding it. Unity calls this one, and it forwards to
    /// the base.
    /// </summary>
    protected void Update() {
        // call base in every frame
        base.Update();
    }

    protected override void AttackedStateUpdate() {
        base.AttackedStateUpdate();
    }

    protected override void AttackingStateUpdate() {
        base.AttackingStateUpdate();
    }

    protected override void PatrollingStateUpdate() {
        base.PatrollingStateUpdate();
    }

    protected override void LostTargetStateUpdate() {
        base.LostTargetStateUpdate();
    }

    protected override void RelaxingStateUpdate() {

        base.RelaxingStateUpdate();
    }

    public override void Attacked(GameObject attacker) {
        base.Attacked(attacker);
    }

    protected override void Attack() {
        // no changes here; call base 
        base.Attack();
    }

    /// <summary>
    /// Red is the detection sphere, blue the attack sphere, and cyan the ally-alert radius from
    /// AttackedStateUpdate.
    /// </summary>
    private void OnDrawGizmosSelected() {
        // attack sphere
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position + transform.forward * targetDetectionRadius + transform.up / 4,
                              targetDetectionRadius);
        // target sphere
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(transform.position + transform.forward / 3 + transform.up / 4, attackRadius);

        Gizmos.color = Color.cyan;
        Gizmos.DrawWireSphere(transform.position + transform.up / 4, 3);
    }
}

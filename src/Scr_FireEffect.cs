/*
 * A burning effect deals 5 damage each second to its character, keeps its particle object on the
 * target and ends through Effector's counter.
 */
using UnityEngine;

public class Scr_FireEffect : Effector {

    private void Start()
    {
        // A second fire on the same object removes itself. Setting a freeze's counter to 0 makes
        // that freeze end on its next tick.
        if (GetComponent<Scr_FireEffect>() != this)
        {
            Destroy(this);
            return;
        }

        if (GetComponent<Scr_FreezeEffect>())
            GetComponent<Scr_FreezeEffect>().counter = 0;

        scrStats = GetComponent<Scr_CharacterStats>();
        if (scrStats)
        {
            ps = Instantiate(ps);
            ps.transform.position = target.transform.position;
            InvokeRepeating("Effect", 1f, 1f);
        }
        else
        {
            StartCoroutine(KillAffector());
        }
    }

    private void Update()
    {
        ps.transform.position = target.transform.position;
    }

    public override void Effect()
    {
        if (scrStats)
            scrStats.TakeDmg(5, string.Empty);
        base.Effect();
    }
}

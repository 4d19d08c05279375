/*
 * The first freeze on an object divides its NavMeshAgent or player move speed by 1.2 and deals 1
 * damage per second. It restores the saved speed once the counter runs out. A later freeze adds
 * two ticks to the first, divides speed by another 1.1 and removes itself. A fire on the object is
 * ended by setting its counter to 0.
 */
using UnityEngine;
using UnityEngine.AI;

public class Scr_FreezeEffect : Effector {

    NavMeshAgent nav;
    Scr_PlayerCtrl scrPlayerCtrl;
    float speedSave;

    private void Start()
    {
        nav = GetComponent<NavMeshAgent>();
        scrPlayerCtrl = GetComponent<Scr_PlayerCtrl>();
        if (GetComponent<Scr_FreezeEffect>() != this)
        {
            GetComponent<Scr_FreezeEffect>().counter += 2;
            if (nav)
            {
                nav.speed = nav.speed / 1.1f;
            }
            else if (scrPlayerCtrl)
            {
                scrPlayerCtrl.moveSpeed = scrPlayerCtrl.moveSpeed / 1.1f;
            }
            Destroy(this);
            return;
        }

        if (GetComponent<Scr_FireEffect>())
            GetComponent<Scr_FireEffect>().counter = 0;

        // speedSave holds the speed from before this freeze, so the restore also undoes stacked
        // slowdowns. For example, 6 becomes 5, then about 4.55 after a second freeze, then 6 again
        // at the end.
        if (nav)
        {
            speedSave = nav.speed;
            nav.speed = nav.speed / 1.2f;
        }
        else if (scrPlayerCtrl)
        {
            speedSave = scrPlayerCtrl.moveSpeed;
            scrPlayerCtrl.moveSpeed = scrPlayerCtrl.moveSpeed / 1.2f;
        }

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
            scrStats.TakeDmg(1, string.Empty);
        base.Effect();
        if (counter <= 0)
        {
            if (nav)
            {
                nav.speed = speedSave;
            }
            else if (scrPlayerCtrl)
            {
                scrPlayerCtrl.moveSpeed = speedSave;
            }
        }
    }
}

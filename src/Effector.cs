using System.Collections;
using UnityEngine;


/// <summary>
/// Base class given to effectors
/// </summary>
public class Effector : MonoBehaviour
{
    public Scr_CharacterStats scrStats;
    public GameObject ps;
    /// <summary>
    /// Base for timed status effects. One tick per second counts down counter, then the effect and
    /// its particle copy are removed 3 seconds later.
    /// </summary>
    public GameObject target;
    public int counter = 5;

    /// <summary>
    /// Invokes was to troublesome.
    /// </summary>
    public virtual void Effect()
    {
        // Default 5 means ticks at 5..1 count down and the sixth tick starts removal;
        // InvokeRepeating keeps calling until the component is destroyed, so more removal
        // coroutines may start in those 3 seconds.
        if (counter <= 0)
        {
            StartCoroutine(KillAffector());
        }
        else
        {
            counter--;
        }
    }

    public IEnumerator KillAffector()
    {
        yield return new WaitForSeconds(3f);
        Destroy(ps);
        Destroy(this);
    }

    /// <summary>
    /// Getting a target to affect and particle system.
    /// </summary>
    public virtual void AssignEffectTarget(GameObject _target, GameObject _ps)
    {
        ps = _ps;
        target = _target;
    }

}

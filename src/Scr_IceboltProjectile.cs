/*
 * An ice projectile that also sinks slowly as it flies. On a character hit, it adds a freeze,
 * sticks to the target, strips its extra children and this script, and the object goes away after
 * five seconds.
 */
using UnityEngine;

public class Scr_IceboltProjectile : ProjectileSpell
{
    void Update()
    {
        Movement();
        transform.Translate(-Vector3.up * 0.12f * Time.deltaTime, Space.Self);
    }

    #region Effectors
    public override void ApplyEffector(GameObject target)
    {
        target.gameObject.AddComponent<Scr_FreezeEffect>().AssignEffectTarget(target.gameObject, effectorPS);

        transform.parent = target.transform;
        transform.localPosition = new Vector3(0, transform.localPosition.y, 0);
        Destroy(gameObject, 5);

        for (int i = 1; i < transform.childCount; i++)
        {
            Destroy(transform.GetChild(i).gameObject);
        }

        Destroy(this);
    }
    #endregion
}

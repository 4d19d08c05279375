using UnityEngine;

public class Scr_FireballProjectile : ProjectileSpell
{
    // Update is called once per frame
    void Update()
    {
        Movement();
        //If no particle, destroy a projecile.
        if (!thisParticle.isPlaying)
        {
            // The projectile's lifetime is the default particle system's duration.
            Destroy(gameObject);
        }
    }

    #region Effectors

    public override void ApplyEffector(GameObject target)
    {
        // The added component receives effectorPS, the prefab; the effector instantiates its own
        // copy in Start.
        target.gameObject.AddComponent<Scr_FireEffect>().AssignEffectTarget(target.gameObject, effectorPS);
        Destroy(gameObject);
    }
    #endregion

}

/*
 * A spell projectile moves forward along its own facing at speed units per second. When it hits
 * something, it spawns a two-second after-effect and, if aoe is set, damages characters in a
 * sphere. A direct hit on a character goes to ApplyEffector, which subclasses override.
 */
using UnityEngine;

public class ProjectileSpell : MonoBehaviour
{
    public float speed;
    public int dmg;
    public GameObject instantiator;
    public GameObject afterEffect; //Particle System
    public GameObject effectorPS; //Effector's Particle System
    protected ParticleSystem thisParticle;
    public float aoe;

    void Start()
    {
        // The first child must hold the spell's ParticleSystem, since subclasses read
        // thisParticle.
        thisParticle = transform.GetChild(0).GetComponent<ParticleSystem>(); //Set default spell particle here
    }

    public void Rotate(Quaternion _rotation)
    {
        transform.rotation = _rotation;
    }

    public virtual void Movement()
    {
        transform.Translate(Vector3.forward * speed * Time.deltaTime, Space.Self);
    }

    public virtual void ApplyEffector(GameObject target)
    {

    }

    void OnCollisionEnter(Collision other)
    {
        // Skips the caster, anything with this object's name and anything with the caster's tag,
        // so allies are not hit.
        if (other.gameObject == instantiator || other.gameObject.name == gameObject.name || other.gameObject.CompareTag(instantiator.tag))
            return;

        Scr_CharacterStats stats = other.gameObject.GetComponent<Scr_CharacterStats>();
        Debug.Log(instantiator);

        GameObject ps = Instantiate(afterEffect, transform.position, Quaternion.identity);
        Destroy(ps, 2);

        if (aoe > 0)
        {
            Collider[] aroundHitted = Physics.OverlapSphere(transform.position, aoe);

            for (int i = 0; i < aroundHitted.Length; i++)
            {
                Scr_CharacterStats splashStats = aroundHitted[i].GetComponent<Scr_CharacterStats>();
                // Splash skips the caster's tag. A directly hit character inside the sphere also
                // takes the direct hit below.
                if (splashStats && !aroundHitted[i].CompareTag(instantiator.tag))
                {
                    splashStats.TakeDmg(dmg, string.Empty, instantiator);
                }
            }
        }

        if (stats)
        {           
            stats.TakeDmg(dmg, string.Empty, instantiator);
            ApplyEffector(other.gameObject);
        }
        else
        {
            // A hit on something without stats only destroys the projectile. Character hits leave
            // destruction to the ApplyEffector overrides.
            Destroy(gameObject);
        }
    }
}

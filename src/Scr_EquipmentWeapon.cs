/*
 * Base for weapons: after the item setup it caches the AudioSource that subclasses play on use.
 */
using UnityEngine;

public class Scr_EquipmentWeapon : Equipment
{
    protected AudioSource audio;
    public override void Start()
    {
        base.Start();
        audio = GetComponent<AudioSource>();
    }

    public override bool Use(GameObject instigator, string hand)
    {
        base.Use(instigator , hand);

        return false;
    }
}

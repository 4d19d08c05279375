/*
 * Player controller for the soul form: attacks and interactions only log, while movement and
 * rotation are inherited.
 */
using UnityEngine;

public class Scr_PlayerSoulCtrl : Scr_PlayerCtrl {

    public override void Attack(string hand)
    {
        Debug.Log("Soul tries to attack");
    }

    protected override void InteractPickUp()
    {
        Debug.Log("Soul tries to interact");
    }
}

using UnityEngine;

public class Scr_IngridientItem : Scr_Item
{
    private float pos;
    private Quaternion rot;

    //because rigidbody is dynamic, y value gets fucked
    void Awake()
    {
        // The spawn height and rotation are captured once, so every later enable restores the same
        // pose.
        pos = transform.position.y;
        rot = transform.rotation;
    }

    //for some reason hp is moving when fallin into the triggerRange so we need to remake y-axis changes
    void OnEnable()
    {
        // Kinematic is set before restoring the pose so physics cannot move the item again.
        GetComponent<Rigidbody>().isKinematic = true;
        transform.position = new Vector3(transform.position.x, pos, transform.position.z);
        transform.rotation = rot;
    }
}

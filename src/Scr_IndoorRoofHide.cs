/*
 * Hides a sibling object named "Roof" when the player leaves this trigger on its local negative-z
 * side, and shows it again when they leave on the positive-z side.
 */
using UnityEngine;

public class Scr_IndoorRoofHide : MonoBehaviour
{
    private GameObject roof;

    private void Start()
    {
        roof = transform.parent.Find("Roof").gameObject;
    }

    void IsInside()
    {
        roof.SetActive(false);
    }

    void IsOutside()
    {
        roof.SetActive(true);
    }

    private void OnTriggerExit(Collider other)
    {
        if(other.CompareTag("Player"))
        {
            // The exit side is judged in this trigger's local space; a point at exactly z 0 leaves
            // the roof as it was.
            Vector3 inout = transform.InverseTransformPoint(other.transform.position);

            if(inout.z < 0)     //if player is inside
            {
                IsInside();
            }
            else if(inout.z > 0)     //if player is outside
            {
                IsOutside();
            }
        }
    }
}

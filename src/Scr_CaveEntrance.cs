/*
 * Switches the cave interior when the player leaves this trigger, judged by the side they exit on.
 * Exiting inside shows the boss, hides the cave roof and directional light, and gives the camera
 * point the cave clip. Exiting outside reverses all of that. Start relies on objects named
 * "Directional Light" and "CameraPoint" and a sibling named "CaveRoof".
 */
using UnityEngine;

public class Scr_CaveEntrance : MonoBehaviour
{
    private GameObject roof;
    private Transform dirLight;
    private Quaternion startRot;
    public GameObject boss;
    public AudioClip audioClip;
    private Scr_CameraPoint scrCam;

    
    private void Start()
    {
        dirLight = GameObject.Find("Directional Light").transform;
        startRot = dirLight.rotation;

        roof = transform.parent.Find("CaveRoof").gameObject;

        // The boss stays hidden until the player is judged to be inside.
        boss.SetActive(false);

        scrCam = GameObject.Find("CameraPoint").GetComponent<Scr_CameraPoint>();
    }

    void IsInside()
    {     
        boss.SetActive(true);
        roof.SetActive(false);
        dirLight.gameObject.SetActive(false);

        scrCam.NewAudio(audioClip);
    }

    void IsOutside()
    {
        boss.SetActive(false);
        roof.SetActive(true);
        dirLight.gameObject.SetActive(true);

        scrCam.AudioToDefault();
    }

    private void OnTriggerExit(Collider other)
    {
        if(other.CompareTag("Player"))
        {
            // The exit point in this trigger's local space decides the side. Local z of -0.3
            // counts as inside, +0.3 as outside, and exactly 0 changes nothing.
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

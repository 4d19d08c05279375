/*
 * Trigger at the boss arena edge that updates the boss AI by the side the player exits on. Exiting
 * inside stops the boss waiting and aims it at the player, with clipIn playing. Exiting outside
 * returns it to waiting, aimed at its IK target, with clipOut playing.
 */
using UnityEngine;

public class Scr_CyclopsWaiting : MonoBehaviour
{
    public Scr_CyclopsBossAI scrAI;
    public AudioClip clipIn;
    public AudioClip clipOut;
    private Scr_CameraPoint scrCam;

    private void Start()
    {
        scrCam = GameObject.Find("CameraPoint").GetComponent<Scr_CameraPoint>();
    }

    void IsInside()
    {
        scrAI.isWaiting = false;
        scrAI.Target = scrAI.player;
        scrCam.NewAudio(clipIn);
    }

    void IsOutside()
    {
        scrAI.isWaiting = true;
        scrAI.Target = scrAI.ik;
        scrCam.NewAudio(clipOut);
    }

    private void OnTriggerExit(Collider other)
    {
        if(other.CompareTag("Player"))
        {
            // Negative local z counts as inside and positive as outside; an exit at exactly z 0
            // leaves the boss unchanged.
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

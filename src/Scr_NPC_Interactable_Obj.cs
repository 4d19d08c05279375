/*
 * NPC work spot: stand transform, animation names, sound, and an in-use reservation flag.
 */
using UnityEngine;

public class Scr_NPC_Interactable_Obj : MonoBehaviour {

    public Transform npcPosition;
    public string approachAnim;
    public string loopWorkAnim;
    public AudioClip objectWorkSound;
    public bool isInUse;
    public bool isTrainingDummie;
}

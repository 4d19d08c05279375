/*
 * Starts and ends a conversation with an NPC. Interact passes the NPC's dialogue lines, first
 * quest ID, audio clip and selling flag to the shared dialogue manager. It also halts the
 * NavMeshAgent and switches the NPC AI to talking, saving its prior state. StopInteraction
 * restores that saved state and lets the agent move again. Interact does nothing while the NPC is
 * attacking.
 */
using System.Collections.Generic;
using UnityEngine;
using AI_NPC;
using UnityEngine.AI;

public class Interaction_Scr : MonoBehaviour
{
    public string interactableName;

    public string[] dialogueLines;

    public GameObject[] shopListItems;

    NavMeshAgent navAgent;

    public bool isSelling;

    public AudioClip audioClip;

    [Header("Quest")]
    public List<int> npcQuestsID = new List<int>();

    void Start()
    {
        navAgent = GetComponent<NavMeshAgent>();
    }

    public void Interact()
    {
        Scr_AI_NPC npcAI = GetComponent<Scr_AI_NPC>();
        if(npcAI)
        {
            // An attacking NPC ignores the player, so no dialogue opens and neither movement nor
            // state changes.
            if(npcAI.characterState == NPCState.ATTACKING)
            {
                return;
            }
        }

        Debug.Log("Interacting with " + transform.name);

        //For default dialogue
        Scr_DialogueSystemManager.DialogueManagerInstance.SetUpNewDialogue(dialogueLines, interactableName, -1, this.GetComponent<Interaction_Scr>(), null, false);

        //Stop NPC's Navmesh to stop all movement
        if(navAgent && navAgent.enabled)
            navAgent.isStopped = true;

        if (npcQuestsID.Count > 0)
        {
            Scr_DialogueSystemManager.DialogueManagerInstance.SetUpNewDialogue(dialogueLines, interactableName, npcQuestsID[0], this.GetComponent<Interaction_Scr>(), audioClip, isSelling);
        }
        else
        {
            print("No available questsID in list for npc: " + gameObject.name + " Calling default dialog!");
            Scr_DialogueSystemManager.DialogueManagerInstance.SetUpNewDialogue(dialogueLines, interactableName, -1, this.GetComponent<Interaction_Scr>(), audioClip, isSelling);
        }

        if (npcAI)
        {
            // The state is saved before being overwritten, because StopInteraction reads
            // previousState back to resume what the NPC was doing.
            npcAI.previousState = npcAI.characterState;
            npcAI.characterState = NPCState.TALKINGWITHPLAYER;
        }
    }

    public void StopInteraction()
    {
        Debug.Log(transform.name + "Stopped interaction");

        CharacterAI npcAI = GetComponent<CharacterAI>();
        if (npcAI)
        {
            npcAI.characterState = GetComponent<Scr_AI_NPC>().previousState;
        }

        // The agent is only released if it is still active and enabled.
        if (navAgent && navAgent.isActiveAndEnabled)
            navAgent.isStopped = false;
    }
}

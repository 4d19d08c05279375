/*
 * Base component holding a name, dialogue lines and shop items; Interact and StopInteraction only
 * log and are virtual for subclasses to override.
 */
using UnityEngine;
using AI_NPC;

public class Interactable : MonoBehaviour
{
    public string interactableName;

    public string[] dialogueLines;

    public GameObject[] shopListItems;

    public virtual void Interact()
    {
        Debug.Log("Interacting with " + transform.name);
    }

    public virtual void StopInteraction()
    {
        Debug.Log(transform.name + "Stopped interaction");
    }
}

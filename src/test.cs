using UnityEngine;
using UnityEngine.AI;

public class test : MonoBehaviour
{
    NavMeshAgent nav;
    public GameObject player;

    // Start is called before the first frame update
    void Start()
    {
        nav = GetComponent<NavMeshAgent>();
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        // The destination is reset every physics step. player must be assigned.
        nav.SetDestination(player.transform.position);
    }
}

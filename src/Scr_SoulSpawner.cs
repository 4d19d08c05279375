/*
 * Sets up the soul scene around this object. It retargets the camera, spawns hell doors 3 units
 * ahead and heaven doors 3 behind (both facing it), and spawns a reaper 3 to the right aimed at
 * it. It then copies rotations from PlayerPoint and enables Scr_PlayerCtrl after 3 s.
 */
using UnityEngine;

public class Scr_SoulSpawner : MonoBehaviour {

    private GameObject mesh;
    private Scr_PlayerCtrl scrPlayerCtrl;

    public GameObject hellDoors;
    public GameObject heavenDoors;
    public GameObject reaper; 

	// Use this for initialization
	void Start () {
        scrPlayerCtrl = GetComponent<Scr_PlayerCtrl>();
        GameObject.Find("CameraPoint").GetComponent<Scr_CameraPoint>().SwitchTarget(gameObject);

        // Spawn positions use the spawner's facing before the rotation below is copied from
        // PlayerPoint.
        var _hellDoors = Instantiate(hellDoors, transform.position + transform.forward * 3, Quaternion.identity);
        var _heavenDoors = Instantiate(heavenDoors, transform.position + -transform.forward * 3, Quaternion.identity);
        var _reaper = Instantiate(reaper, transform.position + transform.right * 3, Quaternion.identity);
        _reaper.GetComponent<Scr_Reaper_AI>().target = transform;

        _hellDoors.transform.LookAt(transform);
        _heavenDoors.transform.LookAt(transform);

        mesh = transform.GetChild(0).gameObject;
        // The root and the mesh copy the rotations of PlayerPoint and of its first child,
        // respectively.
        transform.rotation = GameObject.Find("PlayerPoint").transform.rotation;
        mesh.transform.rotation = GameObject.Find("PlayerPoint").transform.GetChild(0).rotation;

        // Invoke finds the method by name, so renaming SetPlayerCtrl would stop the delayed
        // enable.
        Invoke("SetPlayerCtrl", 3);
	}

    void SetPlayerCtrl() {
        scrPlayerCtrl.enabled = true;
    }
}

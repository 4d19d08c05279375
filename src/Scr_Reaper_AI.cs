/*
 * Chases a target after a delay and destroys it on contact, then shows the game-over panel two
 * seconds later.
 */
using UnityEngine;

public class Scr_Reaper_AI : MonoBehaviour {

    public Transform target;

    private Animator animCtrl;
    private float counter;
    private bool rdyToAtk;
    private float rdyToAtkCounter = 3;

	// Use this for initialization
	void Start () {
        animCtrl = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () {
        if (target == null) return;

        // counter grows 1 per second, or 5 per second while the target is farther than 4. It gates
        // the chase (above 15) and sets the walk speed to counter/10, for example 1.5 units/s at
        // 15, rising the longer the chase runs.
        counter += Time.deltaTime;
        if (!rdyToAtk)
        {
            rdyToAtkCounter -= Time.deltaTime;
        }
        // Attacks become available once every 3 s.
        if (rdyToAtkCounter < 0)
        {
            rdyToAtk = true;
            rdyToAtkCounter = 3;
        }

        var distance = Vector3.Distance(target.position, transform.position);
        if(distance > 4)
        {
            counter += Time.deltaTime * 4;
        }

        // Walking wins while the target is farther than 0.6, so the attack happens only within
        // 0.6, or within 0.7 before the chase has started.
        if (distance > 0.6f && counter > 15)
        {
            animCtrl.SetBool("IsWalking", true);
            transform.LookAt(target);
            transform.position += transform.forward * Time.deltaTime * counter / 10f;
        }
        else if (rdyToAtk && distance < 0.7f)
        {
            rdyToAtk = false;
            animCtrl.SetBool("IsWalking", false);
            animCtrl.SetTrigger("Attack");

            if (distance < 0.7f)
            {
                print("DestroySoul by Reaper");
                // Invoke finds the method by name. The target is destroyed now and the panel is
                // shown after 2 s.
                Invoke("GameOverInvoke", 2);
                Destroy(target.gameObject);
            }

        }
    }

    private void GameOverInvoke()
    {
        CanvasManager canvMan = GameObject.Find("Canvas").GetComponent<CanvasManager>();
        canvMan.EnableGameOverPanel();
        Destroy(this);
    }
}

/*
 * A trap that falls when a character touches it. The touch turns off its capsule collider, hands
 * it to gravity and starts a fade that ends in its destruction. Characters it meets while
 * activated take damage, and hitting ground spawns a crack effect and stops the rigidbody shortly
 * after.
 */
using UnityEngine;

public class Scr_FallingObjTrap : MonoBehaviour
{
	public int damage;
	public float fadeCounter;
	bool activated;
	public MeshRenderer meshRend;
	Color colour;
	public GameObject crackPS;
	// Use this for initialization
	void Start()
	{
		colour = meshRend.material.color;
	}

	public void ActivateTrap()
	{
		GetComponent<CapsuleCollider>().enabled = false;
		GetComponent<Rigidbody>().useGravity = true;
		GetComponent<Rigidbody>().isKinematic = false;
		activated = true;
		// Fade runs every 0.1 s and takes its interval off fadeCounter.
		InvokeRepeating("Fade", .1f, .1f);
	}

	void Fade()
	{
		fadeCounter -= .1f;
		// Alpha only follows the counter once the counter is at or below 1. A starting value of 3
		// stays opaque for about 2 s, then fades over the last second before the object is
		// destroyed.
		if (fadeCounter <= 1)
		{
			colour.a = fadeCounter;
			meshRend.material.color = colour;
		}

		if (fadeCounter <= 0)
		{
			Destroy(gameObject);
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.CompareTag("Ground") && activated)
		{
			// The crack is placed at height 0 under the trap and removed after 5 s. The box
			// collider is switched off, and physics stops 0.2 s later.
			GameObject crackObj = Instantiate(crackPS, new Vector3(transform.position.x, 0, transform.position.z), Quaternion.identity);
			GetComponent<BoxCollider>().enabled = false;
			Invoke("TurnOffRB", .2f);
			Destroy(crackObj, 5f);
			
		}
		else
		{
			Scr_CharacterStats _stats = other.gameObject.GetComponent<Scr_CharacterStats>();

			// The first character to touch the trap only activates it. Characters touched after
			// that take damage.
			if (_stats && !activated)
			{
				ActivateTrap();
			}
			else if (_stats && activated)
			{
				_stats.TakeDmg(damage, string.Empty);
			}
		}
		
	}

	void TurnOffRB()
	{
		GetComponent<Rigidbody>().useGravity = false;
		GetComponent<Rigidbody>().isKinematic = true;
	}
}

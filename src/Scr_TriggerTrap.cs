/*
 * A floor trap. A character entering the capsule trigger plays the Animator's "Activate" trigger
 * and arms the trap after activationTime. While armed it shows the particle object and enables the
 * box collider for 5 s. Characters inside take 10 damage every atkCounterSave seconds and get a
 * fire effect. Then it disarms and turns the capsule back on.
 */
using UnityEngine;

public class Scr_TriggerTrap : MonoBehaviour
{
	public float activationTime;
	public float coolDownTime;
	public float atkCounterSave;
	/// <summary>
	/// DeactivateTrap resets this to 0, so the first contact after arming hits at once. The counter
	/// is shared, so every overlapping collider's stay call subtracts from it.
	/// </summary>
	float atkCounter;
	bool activated;

	public GameObject psPrefab;
	public GameObject effectorPS;
	Animator animCtrl;
	// Use this for initialization
	void Start()
	{
		// The Animator comes from the last child whose name contains "Trigger". If there is none,
		// animCtrl stays null.
		for (int childCounter = 0; childCounter < transform.childCount; childCounter++)
		{
			if (transform.GetChild(childCounter).name.Contains("Trigger"))
			{
				animCtrl = transform.GetChild(childCounter).GetComponent<Animator>();
			}
		}
	}

	public void ActivateTrap()
	{
		activated = true;
		psPrefab.SetActive(true);
		GetComponent<BoxCollider>().enabled = true;
		Invoke("DeactivateTrap", 5f);
	}

	void DeactivateTrap()
	{
		atkCounter = 0f;
		psPrefab.SetActive(false);
		GetComponent<BoxCollider>().enabled = false;
		activated = false;
		GetComponent<CapsuleCollider>().enabled = true;
	}


	void OnTriggerEnter(Collider other)
	{
		Scr_CharacterStats _stats = other.gameObject.GetComponent<Scr_CharacterStats>();

		if (_stats && !activated)
		{
			GetComponent<CapsuleCollider>().enabled = false;
			Invoke("ActivateTrap", activationTime);
			animCtrl.SetTrigger("Activate");
		}
	}
	void OnTriggerStay(Collider other)
	{
		atkCounter -= Time.deltaTime;
		Scr_CharacterStats _stats = other.gameObject.GetComponent<Scr_CharacterStats>();
		if (_stats && activated && atkCounter <= 0)
		{
			_stats.TakeDmg(10, string.Empty);
			// Each hit adds another Scr_FireEffect component to the target.
			other.gameObject.AddComponent<Scr_FireEffect>().AssignEffectTarget(other.gameObject, effectorPS);
			atkCounter = atkCounterSave;
		}
	}
}

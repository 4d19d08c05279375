/*
 * A spell weapon that spawns spawnObjectPrefab as a projectile and aims it. A player pays
 * manaConsumpt from Scr_PlayerCtrl.mana and aims at the point under the mouse, while any other
 * instigator aims at its CharacterAI attacker. Use returns false whether or not a spell was cast.
 */
using UnityEngine;

public class Scr_EquipmentRange : Scr_EquipmentWeapon
{
    public GameObject spawnObjectPrefab;
    public float manaConsumpt;

    /// <summary>
    /// Kept between calls, so when the mouse ray hits nothing the aim from the previous cast is
    /// used again.
    /// </summary>
    private Quaternion rotation;

    public override bool Use(GameObject instigator, string hand)
    {
        Quaternion instigatorRot;
        Vector3 spawnPos = new Vector3(0, 0, 0);

        if (instigator.CompareTag("Player"))
        {
            Scr_PlayerCtrl instigatorCtrl = instigator.GetComponent<Scr_PlayerCtrl>();
            // With mana 5 and manaConsumpt 10, nothing is spent or spawned and Use returns false
            // at once.
            if (instigatorCtrl.mana >= manaConsumpt)
            {
                instigatorCtrl.mana -= manaConsumpt;

                instigatorRot = instigator.transform.GetChild(0).rotation;
                spawnPos = transform.position + (instigator.transform.GetChild(0).transform.forward) / 8;

                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;

                if (Physics.Raycast(ray, out hit))
                {
                    Vector3 lookDir = hit.point - transform.position;
                    // Zeroing y keeps the aim level, turning the projectile only around the
                    // vertical axis.
                    lookDir.y = 0;

                    Quaternion lookRot = Quaternion.LookRotation(lookDir);
                    rotation = lookRot;
                }
            }
            else
            {
                return false;
            }

            
        }
        else
        {
            instigatorRot = instigator.transform.rotation;
            // The spell spawns half a unit ahead of the instigator and half a unit above it.
            spawnPos = instigator.transform.position + (instigator.transform.forward) / 2 + Vector3.up / 2;

            CharacterAI ai = instigator.GetComponent<CharacterAI>();
            if(ai)
            {
                Vector3 lookDir = ai.attacker.transform.position - instigator.transform.position;
                lookDir.y = 0;

                rotation = Quaternion.LookRotation(lookDir);
            }
            
            Debug.Log("**************Make Sure to check spell spawned by enemy");

        }
        
        GameObject spawnedObject = Instantiate(spawnObjectPrefab, spawnPos, instigatorRot);

        spawnedObject.GetComponent<ProjectileSpell>().instantiator = instigator;
        spawnedObject.GetComponent<ProjectileSpell>().Rotate(rotation);

        

        audio.Play();
        return false;
    }
}

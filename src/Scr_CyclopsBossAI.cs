using UnityEngine;

/// <summary>
/// Boss driven by flags. isWaiting means the hand only calls rock traps. The attack phase picks a
/// slam or a wave at random intervals. isFinalAttack runs a scripted sequence keyed on atkCounter.
/// Most moves run as Invoke loops that outlive a single frame.
/// </summary>
public class Scr_CyclopsBossAI : MonoBehaviour
{
    public GameObject player;                       // player gameObject
    public GameObject hand;                         // hand gameObject
    private Animator handAnimCtrl;                  // Hand animator controller component    
    public GameObject Target;                       // Target is a variable which allows boss to change what he is aiming at.
    public Transform eyeBone;                       // Boss Eye bone      
    public Transform armBone;                       // Boss Arm Bone
    public SkinnedMeshRenderer eyeRend;             // eyeball material colour
    public Color eyeAttackColour;                   // Colour of attack eyeball material     
    public Scr_CyclopsSharpRock scrRock;            // Script component from rock  
    public GameObject rock;                         // falling rock object
    public GameObject rockTrapPrefab;               // rock trap prefab
    public GameObject rocks;                        // breakable rocks around boss fight
    public GameObject dust;                         // wave attack particle system
    public Transform rockSpawnLocation;             // Location where rock falls down
    public Transform entrance;                      // Cave entrance for boss to teleport player out of cave
    
    // This variables are an int and floats used to channel different amount effects and fight mechanics. This variables are quite self explanitory.
    private float handHeight;                       
    /// <summary>
    /// Slerp rate per second used by HandLookAt: 2 for slow following, 32 for the fast swing of a
    /// slam.
    /// </summary>
    private float handMovementSpeed = 2f;            
    private float rdyToAtkCounter;

    // Boss attacking mechanics
    private bool waveAttackSideLeft = true;
    /// <summary>
    /// These flags are public because Scr_CyclopsWaiting and Scr_CyclopsParts/Stats read or set
    /// them. Scr_CyclopsStats.Die sets isFinalAttack.
    /// </summary>
    public bool isWaiting = true;
    public bool isAttacking;
    public bool isFinalAttack;
    private int atkType;
    private int waveCounter;
    /// <summary>
    /// In the final stage, an even atkCounter selects a step in FinalAttack and an odd value waits
    /// for that step's attack to finish.
    /// </summary>
    private int atkCounter;
    
    // This variables is triggered on or off to initiate different scenarios while boss is attacking or waiting. Boss attacks another part of stage when adrenaline is dropped from the ceiling.
    private bool hitAttack;
    private bool waveAttack;
    
    // Camera shake scrip component
    private Scr_CameraShake scrCamShake;

    // This is where whole sound for boss should be played.
    private AudioSource audioSource;

    // This variable is random and spawns random therain in direction of the players position variable.
    private float spawnRocksCounter;

    // Invisible IK (because boss has IK in hand) to target the player. This has been done to achieve smooth rotation to target.    
    public GameObject ik;

    // Start is called before the first frame update       
    void Start()
    {
        audioSource = GetComponent<AudioSource>();      // Assign audio source to get a variable
        // Requires an Animator on hand, and an AudioSource and Scr_CameraShake on the boss.
        handAnimCtrl = hand.GetComponent<Animator>();   // Assign handAnimCtrl to get a variable
        scrCamShake = GetComponent<Scr_CameraShake>();  // Assign scrCamShake to get a variable
        // Overwrites any Inspector value with the object tagged "Player".
        player = GameObject.FindGameObjectWithTag("Player"); // Assign player to get a variable
    }

    // Called when on enable
    void OnEnable()
    {        
        // The integer overload of Random.Range excludes the maximum, so both delays are whole
        // seconds from 3 to 9. They are re-rolled every time the boss is enabled.
        spawnRocksCounter = Random.Range(3, 10);    // Random Range for boss after waiting stage to drop down a rock again.
        rdyToAtkCounter = Random.Range(3, 10);      // Random Range for boss after waiting stage to go ready to attack.
        isWaiting = true;                           // Boss is waiting to use different attack mechanics.
        // Starting on the IK target keeps the eye and hand off the player until Scr_CyclopsWaiting
        // switches Target.
        Target = ik;                                // Boss target variable will target an IK target this values is only variable for boss to look animate his eye.
    }

    // Update is called once per frame
    void Update()
    {
        // This is to test if boss is waiting and not playing final attack but rather attacking the player.
        if (!isWaiting && !isFinalAttack)
        {
            EyeLookAt(); // Boss's attention of eye is triggered.

            rdyToAtkCounter -= Time.deltaTime;

            // This counter resets itself to certain time and boss is setup to randomly attack player while he is waiting.
            if (rdyToAtkCounter <= 0)
            {
                // The next attack comes 10 to 14 whole seconds later. atkType is only ever 0 or 1.
                rdyToAtkCounter = Random.Range(10, 15);     // Random Range time delay is activated and reset by that counter.
                atkType = Random.Range(0, 2);               // This int is added to set a variable if it rises hand or wave his hand.

                switch (atkType)        // switch statement to see if hand is instantiating from ground.
                {
                    // If 0 int will be called out, hand will be active by ROTATING and LOOKIN AT MECHANICS from ground.
                    case 0:
                        // RiseHand and WaveAttack each return early while the other runs, so an
                        // attack picked during one is dropped, not queued.
                        RiseHand();
                        break;

                    // If 1 int will be called out, boss will WAVE between two positions.
                    case 1:
                        WaveAttack();
                        break;
                }
            }
        }
        // if statement to see if boss is waiting and he is in the waiting stage with the hor
        else if(isWaiting)
        {
            spawnRocksCounter -= Time.deltaTime;

            // This counter will activate hand to call a rock to random position while player is stuck in the area outside cave.
            if(spawnRocksCounter <= 0)
            {
                // While waiting, isAttacking stays false, so the hand parts deal no contact
                // damage. HandHit only drops rock traps in this state.
                RiseHand();
                // The next rock call comes 12 to 19 whole seconds later.
                spawnRocksCounter = Random.Range(12, 20);       // Random Range for boss to call down a rock again.
            }
        }
        else if(isFinalAttack)
        {
            // This is called when boss with his full mechanics attack mechanics are called out by a trigger.
            FinalAttack();
        }     
          
        // if boss is attacking he will face his hand towards position to target.
        if (isAttacking || isWaiting)
        {
            // This per-frame call is what actually turns the arm; handHeight and handMovementSpeed
            // only feed into it.
            HandLookAt();
        }
    }

    // Rising hand function.
    bool RiseHand()
    {
        // if wave is attacking return
        if(waveAttack)
        {
            // This early return keeps a slam from starting while a wave is in progress.
            return false;
        }

        // This handled with hitAttack to begin the falling mechanics initiate.
        hitAttack = true;
        
        // if boss is attacking 
        if(!isWaiting)
        {             
            isAttacking = true;                     // enable boss to be attacking
            eyeRend.material.color = eyeAttackColour;   // set the eye colour to attacking colour
        }

        // if hand height is lower than 3 then move hand up
        if(handHeight < 3)
        {
            // Rises 6 units per second, re-invoked every 0.01 s until handHeight reaches 3, which
            // takes about half a second. The bool result is discarded when run through Invoke.
            handHeight += Time.deltaTime * 6;       // time over distance to move hand with constant speed of 6
            Invoke("RiseHand", 0.01f);              // invoke that function to stay in loop (all though it is replaced by Time.deltatime - would have been still used).
            return false;                           // return false
        }

        // if statement is false then call out hand audio, clip and profile has been assigned in scene.
        audioSource.Play();
        
        // Invoke Hand to Hit towards ground after 2 seconds and return true.
        Invoke("HandHit", 2);
        // Reached only once the hand is at height. The hand holds there for 2 s before HandHit
        // slams.
        return true;
    }

    // Hand hitting towards the ground function
    bool HandHit()
    {
        // This terrible if statement checks if boss is attacking his final stage, has spawned all of the spawning rocks and his hand is at atk position. Then triggers another if statement
        if(isFinalAttack && atkCounter >= 9 && handHeight >= 3)
        {
            // Targeting target for vector3 addition
            Vector3 targetPos = ik.transform.position;

            // Set the y value of the target 0
            targetPos.y = 0;

            // Find Vector3 distance between rock position and player is less than a certain value.
            float distanceToRock = Vector3.Distance(targetPos, rock.transform.position);

            // Debug it out.
            Debug.Log(distanceToRock + " HIIII");

            // This is interactive move of the game. If player moving toward the WAVE attack. Hand will target the rocks and destroy them.
            if (distanceToRock < 1.75f)
            {
                // If hand is targeting rock while wave is attacking it will target the rocks to smash them out of the way.
                Target = rock;
            }
        }

        // If hand height is above zero it will target player or rock if the wave was triggered ahead of the rocks.
        if (handHeight > 0)
        {
            // If hand is targeting rock while wave is attacking it will target the IK rock target
            if(Target != rock)
            {
                // Target becomes rock above only in the final stage, when the IK point lies within
                // 1.75 units of the rock on the ground plane. That choice is what leads to Death
                // below.
                Target = ik;
            }

            // The first pass swings the arm fast toward ground level, then re-runs after 0.1 s.
            // The second pass, with handHeight at 0, does the impact.
            handMovementSpeed = 32f;            // Set the movement speed to rotate to targeted position               
            handHeight = 0;                     // Reset the hand height
            Invoke("HandHit", 0.1f);            // Invoke of HandHit function to be in repeative loop until condition is false
            return false;                       // return false for condition
        }
        else if (!isWaiting && Target != rock)
        {
            // After an attack-phase slam, the slow follow resumes on the player unless the rock is
            // the target.
            Target = player;            // Target player to be face rotated slowly by handlookat function
        }

        scrCamShake.enabled = true;             // Enable camera shake by script component.
        // Back to the slow follow rate once the impact has happened.
        handMovementSpeed = 2f;                 // Slow down the hand movement. so that it could lerp.

        // If statement for boss to start all his mechanics.
        if (isWaiting)
        {
            // Spawn rocks in a given random position.
            SpawnRocks();
        }
        else
        {
            // Ending the attack also stops contact damage from the hand parts.
            isAttacking = false;                // Disable the boss's attack mode.
        }

        // If attack stage is entered, this conditions are true and do happen.
        if (isFinalAttack && atkCounter < 8)
        {
            // Switch statement will handle these attacks ++ by skipping at different attacks part numbers and call out functions.
            atkCounter++;
            // atkCounter only steps while below 8, moving each odd value to the next even case in
            // FinalAttack, such as 3 to 4. Each call drops 1 to 4 traps around the player.
            SpawnRocks();
        }

        // Finally if target is rock then set defeat the boss.
        if (Target == rock)
        {
            // The component is destroyed at the end of the frame, so the eye reset and the
            // hitAttack clear below still run.
            Death();    // switch boss to death state. and ^

            // This is done by destroying boss's components and set the player to jump to entrance by AddForce.
            // This has been done so that player does not get bored to repeat the same level and move to the last scene.
        }

        // Return the boss's eye to default state.
        eyeRend.material.color = Color.white;

        // Set hit Attack to false
        hitAttack = false;

        // Return true for true.
        return true;
    }

    // Boss's Wave Attack function
    bool WaveAttack()
    {
        // If hit attack trigger function return false
        if(hitAttack)
        {
            // This early return keeps a wave from starting while a slam is in progress.
            return false;
        }
        waveAttack = true;      // waveattack variable to true.
        isAttacking = true;     // is attacking is true

        dust.SetActive(true);   // dust particle system is active in scene.
        Target = ik;            // Set the target to IK to face towards a direction.

        // Set statement by counters to switch the waving mechanics.
        if (waveCounter > 4)
        {
            // A wave ends once waveCounter passes 4, after five sweeps that each reach the right
            // limit.
            audioSource.Play();                 // If wave is passed call out audio source.

            waveCounter = 0;                    // Set the wave counter back to 0

            if(!isWaiting)
            {
                // After the wave, the player is aimed at only during the attack phase. While
                // waiting, the target stays on the IK point.
                Target = player;                // if boss is attacking player then target player.           
            }

            // In the final stage this moves atkCounter from 1 to 2, which starts the slam
            // sequence.
            if (isFinalAttack)                                  // if final attack is on add counter by 1.
                atkCounter++;

            isAttacking = false;                // deactive waiting attack
            dust.SetActive(false);              // decative dust particle system
            // Clearing waveAttack is what allows RiseHand to run again.
            waveAttack = false;                 // set the wave attack counter to false
            return true;                        // return true
        }

        // if statement which makes animation of boss's hand wave.
        if (ik.transform.position.x > 33 && waveAttackSideLeft)                 // if statement to scan target to see if it is less than 33 of x axis to centre of stage.
        {
            // Each step turns armBone by 2 degrees every 0.02 s. The sweep reverses when the IK
            // point's world x drops to 33 or reaches 42, so the IK point has to move with the arm
            // for these limits to be hit.
            armBone.Rotate(0f, 0f, -2);                                         // making dust particle move bone along with hand.
            Invoke("WaveAttack", 0.02f);                                        // invoke that function to be in repeative loop if conditions aren't met.
            return false;                                                       // return false because of hand is not at x axis positon.
        }
        else if (ik.transform.position.x < 42)                                  // else if statement if wave hand is at x axis position towards player.
        {
            // With the side flag false, the first branch is skipped until the right limit is
            // reached.
            waveAttackSideLeft = false;                                         // set waive attack left as false because boss is moving his hand to right cirlce.
            armBone.Rotate(0f, 0f, 2);                                          // making dust particle move bone along with hand.
            Invoke("WaveAttack", 0.02f);                                        // invoke that function to be in repeative loop if conditions aren't met.
            return false;                                                       // return false because of hand is not at x axis positon.
        }
        else
        {
            // Each arrival at x 42 or more counts one sweep and sends the arm back left.
            waveCounter++;                                                      // wave counter is added by one.
            waveAttackSideLeft = true;                                          // wave attack side left is true so that move left if statement could be called out.
            Invoke("WaveAttack", 0.02f);                                        // invoke that function to be in repeative loop if conditions aren't met.
            return false;                                                       // return false because of hand is not at x axis positon.
        }
    }

    // spawning rocks function.
    void SpawnRocks()
    {
        // Random Range to set the variable for needed amount of spawned rocks.
        int spawnNum = Random.Range(1, 5);

        // for loop to see if the loop counter is over the duration of spawned rocks.
        for (int i = 0; i < spawnNum; i++)
        {
            // we set the new vector3 for rock position. We take a random position of unit sphere * 6 to get the position.
            Vector3 spawnPos = Random.insideUnitSphere * 6;
            
            // We add the players position to the vector3 spawning rock enemy position randomely. But if in development team does adjust the player's movement speed then spawning rock position should be a value rather than 6.
            spawnPos += player.transform.position;
            
            // The a rock should be roughly around the ceiling. So we set the vector3 position 5 + y value.
            spawnPos.y = 5;
            
            // This will make a temporary local variable to store instantiate a object
            GameObject tempTrapPrefab;

            // We instantiate a rock in the position randomely set above.
            tempTrapPrefab = Instantiate(rockTrapPrefab, spawnPos, Quaternion.identity);

            // To call out the rock rigid body and float up we need to call out the activate trap function in the trap itself.
            tempTrapPrefab.GetComponent<Scr_FallingObjTrap>().ActivateTrap();

            // So the trap will be active and falling down from the ceiling.
        }
    }

    // Not used - skip this function.
    void RotateHand()
    {
        if (handAnimCtrl.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
        {
            handAnimCtrl.SetTrigger("PalmToFist");
            PalmToFist();
        }
        else
        {
            handAnimCtrl.SetTrigger("FistToPalm");
            FistToPalm();
        }
    }
    
    // Not used - skip this function.
    void FistToPalm()
    {
        Quaternion newRot = hand.transform.rotation * Quaternion.Euler(0, 0, -90);
        hand.transform.rotation = Quaternion.Slerp(hand.transform.rotation, newRot, 0.4f * Time.deltaTime);
        if (!handAnimCtrl.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
        {
            Invoke("FistToPalm", 0.01f);
        }
    }

    // Not used - skip this function.
    void PalmToFist()
    {
        Quaternion newRot = hand.transform.rotation * Quaternion.Euler(0, 0, 90);
        hand.transform.rotation = Quaternion.Slerp(hand.transform.rotation, newRot, 0.38f * Time.deltaTime);
        if(!handAnimCtrl.GetCurrentAnimatorStateInfo(0).IsName("FistIdle"))
        {
            Invoke("PalmToFist", 0.01f);
        }
    }

    // Eye Look at function.
    void EyeLookAt()
    {
        // Eye follow by setting the Eyeball looking at target with 90 degree offset.
        eyeBone.transform.LookAt(Target.transform.position);                    
        // LookAt aims the bone's +z. The extra -90 degrees about x turns the eye's visible axis
        // onto the target.
        eyeBone.transform.Rotate(-90f, 0, 0);                                   
    }

    // Hand Look at function
    void HandLookAt()
    {
        // We target the Target's position by setting vector 3.
        Vector3 pos = Target.transform.position;

        // We add the hand height to forward y axis. The 0.5 is for making the attack position little bit forward than hand position to be more realistic.
        pos.y = handHeight + 0.5f;

        // We calculate the Quaternion of hand position rotation.
        Quaternion rot = Quaternion.LookRotation(pos - armBone.transform.position);

        // Make sure to rearrange the position because hand is 7 bone armature and the forward direction is in weird transform at last bone coordinate but target position is manually controllable.
        rot *= Quaternion.Euler(-90, 180, 0);

        // This will make the hand targeting player's position (or IK, rock, hand) like a zombie's hand. Looking at the position.
        armBone.transform.rotation = Quaternion.Slerp(armBone.transform.rotation, rot, handMovementSpeed * Time.deltaTime);      
    }

    // Final stage of boss battle.
    void FinalAttack()
    {
        // atk counter 0 will activate wave in an instant.
        if (atkCounter == 0)
        {
            // FinalAttack runs every frame, so each step increments atkCounter at once and fires
            // only once. Sequence: a wave; slams at 2, 4 and 6; the rock drop at 8; then repeated
            // slams from 9 on.
            Target = ik;                    // Target is Invisible IK.
            if (!waveAttack) WaveAttack();  // WaveAttack is called out, unless one still sweeps.
            atkCounter++;                   // atkCounter is added.
        }

        // This is last attack sequence - it will do nothing because atk counter's are above 9. All final attack counters are (skipping odd numbers and 9 which is Player looking at and guiding rock to get target hitted).
        switch(atkCounter)
        {
            // atk counter 2 will activate hand and spawn 4 rocks in around the player to make player cautious or hit.
            case 2:
                {
                    RiseHand();                     // RiseHand is called out.
                    // Set after RiseHand so the rising hand aims at the IK point, not the player.
                    Target = ik;                    // Target is Invisible IK.
                    atkCounter++;                   // atkCounter is added.
                    break;
                }
            // atk counter 4 will activate hand and spawn 3 rocks in around the player to make player cautious around the area outside of the boss stage.
            case 4:
                {
                    RiseHand();                     // RiseHand is called out.
                    Target = ik;                    // Target is Invisible IK.
                    atkCounter++;                   // atkCounter is added.
                    break;
                }
            // atk counter 6 will activate hand and spawn 2 rocks in around the player to make player cautious while he is running towards last rock.
            case 6:
                {
                    RiseHand();                     // RiseHand is called out.
                    Target = ik;                    // Target is Invisible IK.
                    atkCounter++;                   // atkCounter is added.
                    break;
                }
            // atk counter 8 will drop the adrenaline rock down and set the hand to look at target and destroy the adrenaline pack. Player must stay at certain distance to see this attack.
            case 8:
                {
                    DropRock();                     // rock is dropped down.
                    // The hand turns to the player while the rock falls. The rock check in HandHit
                    // only applies from atkCounter 9 on.
                    Target = player;                // player targeted.
                    atkCounter++;                   // atkCounter is added.
                    break;
                }
        }

        // the the atk counter reaches more than 9 all of the attacks will stop and wait for the player to break the adrenaline pack or die. Which ever comes first.
        if (atkCounter >= 9)
        {
            // Reuses the attack-phase timer, so the first slam here can come early. After that,
            // slams come every 5 to 9 whole seconds, aimed at the player.
            rdyToAtkCounter -= Time.deltaTime;
            if (rdyToAtkCounter <= 0)
            {
                rdyToAtkCounter = Random.Range(5, 10);
                Target = player;
                RiseHand();
            }
        }
    }

    // method to drop rock after final attack
    void DropRock()
    {
        scrRock.DropRock();     // scrRock method is called out.
    }

    // this function is to trick the player. this function will be called out when boss enters the waiting state. Then death.
    void Death()
    {

        // Requires a Scr_CharacterStats on the boss. It is destroyed before this component.
        Scr_CharacterStats scrchar = GetComponent<Scr_CharacterStats>();    // get character stats
        scrchar.AllertPlayerAboutDeath();                                   // alert player the boss has died
        Destroy(scrchar);                                                   // destroy the character stats
        // The force is the offset to the entrance times 5000, so it grows with distance: 10 units
        // away gives 50000. The player needs a Rigidbody.
        player.GetComponent<Rigidbody>().AddForce((entrance.transform.position - player.transform.position) * 5000);  // add force to player backwards.
        scrCamShake.enabled = true;                                         // shake the camera to make player in his last battle, boss died effect.
        rocks.SetActive(true);                                              // set the rocks to guide the player if he is lost
        // Removing this component ends Update and its Invoke loops. scrCamShake and rocks are
        // switched on before this.
        Destroy(this);                                                      // destroy this bossAI script component as well.
        // So boss stops to function and the transition or last scene level will follow.
    }
}

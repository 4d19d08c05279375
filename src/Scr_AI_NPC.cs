using UnityEngine;

/// <summary>
/// Friendly character that relaxes at home, then works through interactable objects in order.
/// </summary>
public class Scr_AI_NPC : CharacterAI {
    // initialization for class variables
    public bool isFollower;
    public GameObject personTofollow;
    public float relaxingTimeSave = 10;
    public float relaxingTime;
    public float workingTimeSave = 20;
    public float workingTime;


    public Scr_NPC_Interactable_Obj[] scrInterObj;
    int interbObjectIndex;
    public Scr_NPC_Interactable_Obj currentInterObj;



    bool alreadyWorking;


    public NPCState previousState;

    // Audio variables
    AudioSource audioSource;

    protected override void Start() {
        //call base to get the items
        base.Start();
        audioSource = GetComponent<AudioSource>();
    }

    // update method base and override information
    protected void Update() {
        base.Update();
    }

    //Attacked override
    protected override void AttackedStateUpdate() {

        //overide base
        base.AttackedStateUpdate();
        // Being attacked restarts the work cycle from the first object.
        interbObjectIndex = 0;
    }
    //Attacking override
    protected override void AttackingStateUpdate() {
        base.AttackingStateUpdate();
    }
    //Patroling override
    protected override void PatrollingStateUpdate() {
        base.PatrollingStateUpdate();
    }
    //losttarget override
    protected override void LostTargetStateUpdate() {
        base.LostTargetStateUpdate();
    }
    //Relaxing override
    protected override void RelaxingStateUpdate() {
        base.RelaxingStateUpdate();

        // check if there are patrol points
        if (patrolPoints.Length > 0) {
        }

        if (isFollower && personTofollow) {
            // The base Update has no FOLLOWER case, so this state stops all per-frame behaviour.
            characterState = NPCState.FOLLOWER;
        }

        float dis = Vector3.Distance(relaxingSpot, transform.position);

        // if the time spent in relaxing is enough, get into working state
        if (relaxingTime <= 0) {
            relaxingTime = relaxingTimeSave;
            // try getting into working state
            if (scrInterObj.Length > 0) {
                // The loop body breaks on its first pass, so it acts as a single attempt. WORKING
                // is entered only if the chosen object was free; else relaxing starts over.
                for (int i = 0; i < scrInterObj.Length; i++) {
                    currentInterObj = null;
                    ChooseNextInterbObject();
                    if (currentInterObj) characterState = NPCState.WORKING;
                    break;
                }
            }
        }

        // set navagent to relaxing spot
        if (dis > 1) {
            if (navAgent.enabled) {
                navAgent.SetDestination(relaxingSpot);
            } else {
                navAgent.enabled = true;
            }
        } else {
            // Relaxing time counts down only while within 1 unit of the home spot.
            relaxingTime -= Time.deltaTime;
        }
    }

    protected override void TalkingStateUpdate() {
        if (alreadyWorking) StopWorking();
    }

    //Working override
    protected override void WorkingStateUpdate() {
        // Character moves toward interactable objects

        if (scrInterObj.Length > 0) {
            // calculate the distance to the current target
            float dis = Vector3.Distance(currentInterObj.npcPosition.position, transform.position);

            // move if it is far away
            if (dis > 0.5f) {
                if (navAgent.enabled) {
                    navAgent.SetDestination(currentInterObj.npcPosition.position);
                } else {
                    navAgent.enabled = true;
                }
            }
            // make the npc interact with the object
            else if (!alreadyWorking) {
                StartWorking();
            }
            // start the interaction counter
            else if (alreadyWorking) {
                //start counter
                workingTime -= Time.deltaTime;

                //attack to the training dummie
                if (currentInterObj.isTrainingDummie) {
                    if (rdyToAttackCounter > 0)
                        rdyToAttackCounter -= Time.deltaTime;

                    if (rdyToAttackCounter <= 0) {
                        rdyToAttackCounter = rdyToAttackCounterSave;
                        Attack();
                    }
                }


                // if interaction is over, change the state
                if (workingTime <= 0) {
                    // choose the next interactable object if there is any
                    if (interbObjectIndex < scrInterObj.Length) {
                        StopWorking();
                        ChooseNextInterbObject();

                    } else {
                        // else reset interObj index, stop working and relax
                        interbObjectIndex = 0;
                        StopWorking();
                        characterState = NPCState.RELAXING;
                    }
                }
            }
        }
        // if not go to relaxing and give time to reactivate
        else {
            characterState = NPCState.RELAXING;
        }
    }

    //Start working on the DEFAULT interactable object
    void StartWorking() {
        if (currentInterObj) {
            currentInterObj.isInUse = true;
            navAgent.enabled = false;
            alreadyWorking = true;

            // Snaps to the work spot so the animation lines up with the prop.
            transform.position = currentInterObj.npcPosition.position;
            transform.rotation = currentInterObj.npcPosition.rotation;

            if (currentInterObj.approachAnim != string.Empty) {
                animCon.SetTrigger(currentInterObj.approachAnim);
            }

            if (currentInterObj.loopWorkAnim != string.Empty) {
                animCon.SetBool(currentInterObj.loopWorkAnim, true);
            }
        }
    }

    // Set the next available object to changeinterbObjectIndex
    void ChooseNextInterbObject() {

        // An object in use is skipped without advancing the index, so the character keeps its
        // current object.
        if (!scrInterObj[interbObjectIndex].isInUse) {
            scrInterObj[interbObjectIndex].isInUse = true;
            currentInterObj = scrInterObj[interbObjectIndex];
            interbObjectIndex++;
        }
    }

    // Stop working on the DEFAULT interactable object
    void StopWorking() {
        if (currentInterObj) currentInterObj.isInUse = false;
        navAgent.enabled = true;
        alreadyWorking = false;
        workingTime = workingTimeSave;

        if (currentInterObj && currentInterObj.loopWorkAnim != string.Empty)
            animCon.SetBool(currentInterObj.loopWorkAnim, false);

        animCon.SetTrigger("BackToNormal");
    }

    public override void ReceiveMessage(string message, GameObject attacker) {
        // Releases the prop before the base switches state, so it is not left marked in use.
        if (characterState == NPCState.WORKING) {
            StopWorking();
        }
        base.ReceiveMessage(message, attacker);
    }

    public override void Attacked(GameObject attacker) {
        // Releases the prop even before work starts, as ReceiveMessage does, and in a talk begun
        // on the way there.
        if (alreadyWorking || characterState == NPCState.WORKING
            || characterState == NPCState.TALKINGWITHPLAYER && previousState == NPCState.WORKING) StopWorking();
        base.Attacked(attacker);
    }

    protected override void Attack() {
        base.Attack();
    }

    private void OnDrawGizmosSelected() {
        // attack sphere
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position + transform.forward * targetDetectionRadius + transform.up / 4,
                              targetDetectionRadius);
        // target sphere
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(transform.position + transform.forward / 3 + transform.up / 4, attackRadius);

        Gizmos.color = Color.cyan;
        Gizmos.DrawWireSphere(transform.position + transform.up / 4, 3);
    }

    /// <summary>
    /// Plays the current object's work sound. It looks to be called from an animation event, since
    /// nothing shown calls it.
    /// </summary>
    public void HammerBang() {
        if (audioSource) {
            audioSource.clip = currentInterObj.objectWorkSound;
            audioSource.Play();
        }
    }
}

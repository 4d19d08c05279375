using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Base state machine for computer-controlled characters. Update dispatches on characterState, and
/// subclasses override the per-state methods. FOLLOWER has no case in the switch, so a character
/// put in that state does nothing each frame.
/// </summary>
public class CharacterAI : MonoBehaviour {

    [Header("CHARACTER STATE")]
    public NPCState characterState;
    [Header("PATROLLING")]
    public Transform patrolPointsManager;
    public Transform[] patrolPoints;
    public bool isRandomPatrol;
    protected bool isPatroling;
    protected int currentPatrolPoint;

    protected NavMeshAgent navAgent;
    protected Animator animCon;
    protected Scr_CharacterStats scrStats;
    protected Renderer rend;

    //CowardBehavior
    public bool isCoward;
    public Transform safeSpot;

    GameObject player;

    [Header("CHARACTER VARIABLES")]

    public float targetDetectionRadius = 2.5f;
    public float attackRadius = 0.3f;

    /// <summary>
    /// The "Save" fields hold reset values for the countdown fields of the same name, in seconds.
    /// waitingForEnemySave is also used as the dwell time at each patrol point.
    /// </summary>
    public float rdyToAttackCounterSave = 0.8f;
    public float waitingForEnemySave = 8f;
    public float rdyToDetectCounterSave = 0.3f;
    public float cawardCounterSave = 20f;
    public float checkIfAttackerIsDeadCounterSave = 4f;
    public float navUpdateCounterSave = 0.3f;

    /// <summary>
    /// Tags that count as enemies. Start in Scr_AI_Enemy overwrites the first two.
    /// </summary>
    public string myEnemyTag1 = string.Empty;
    public string myEnemyTag2 = string.Empty;
    public string myEnemyTag3 = string.Empty;

    /// <summary>
    /// Distance in world units beyond which the chase ends: within 25 of home the character goes
    /// LOSTTARGET, farther away it drops back to RELAXING.
    /// </summary>
    public int characterLostTargetRange = 13;

    public Vector3 relaxingSpot;
    public GameObject attacker;

    //Attacking Variables
    protected bool rightHandAttack;
    protected bool hasRangeWeap;

    protected Vector3 atkTargetLastSpot;
    protected Vector3 previousPosition;

    protected float rdyToAttackCounter;
    protected float waitingForEnemy;
    protected float rdyToDetectCounter;
    protected float cawardCounter;
    protected float navUpdateCounter;
    protected float curSpeed;
    float checkIfAttackerIsDeadCounter;

    Scr_AI_Inventory scrInv;
    bool bubleSpeachEnabled = true;

    protected virtual void Start() {

        // get Object References from game
        rend = transform.GetChild(0).GetComponent<Renderer>();
        player = GameObject.FindGameObjectWithTag("Player");
        // get components references
        animCon = GetComponent<Animator>();
        navAgent = GetComponent<NavMeshAgent>();
        scrStats = GetComponent<Scr_CharacterStats>();



        // set the attack waiting counter to be Ready For Attack
        waitingForEnemy = waitingForEnemySave;
        cawardCounter = cawardCounterSave;

        // set the initial cahracter state to Relaxing at relaxingSpot
        characterState = NPCState.RELAXING;

        // The spawn position becomes home. Chases are cut off by distance from this point, and
        // Scr_AI_NPC walks back to it.
        relaxingSpot = transform.position;

        scrInv = GetComponent<Scr_AI_Inventory>();

        // check player EQs
        if (scrInv) {
            // A ranged item in either hand makes AttackingStateUpdate attack from up to 7 units
            // instead of closing to melee range.
            if (scrInv.rightHandItem && scrInv.rightHandItem.GetComponent<Scr_EquipmentRange>()) {
                hasRangeWeap = true;
            }
            if (scrInv.leftHandItem && scrInv.leftHandItem.GetComponent<Scr_EquipmentRange>()) {
                hasRangeWeap = true;
            }
        }

        // Without a manager, patrolPoints keeps whatever was set in the inspector. The visibility
        // check below is then never scheduled, so navAgent stays in whatever state other code
        // leaves it.
        if (!patrolPointsManager) {
            isPatroling = false;
            return;
        }

        //set Patrol Points
        patrolPoints = new Transform[patrolPointsManager.childCount];

        for (int i = 0; i < patrolPoints.Length; i++) {
            patrolPoints[i] = patrolPointsManager.GetChild(i);
        }

        // if Random Patrol on, set the initial patrol into a random index;
        if (isRandomPatrol) currentPatrolPoint = Random.Range(0, patrolPoints.Length);

        // Character Deactivate NavAgent when Player is not around
        InvokeRepeating("CheckIfPlayerInRange", 0.5f, 0.5f);

    }


    protected void Update() {

        // Get velocity

        Vector3 curMove = transform.position - previousPosition;
        // Speed from displacement per frame. On the first frame previousPosition is still zero, so
        // the value can spike once.
        curSpeed = curMove.magnitude / Time.deltaTime;
        previousPosition = transform.position;

        animCon.SetFloat("VelocityY", curSpeed);

        // this is how I manage the states
        switch (characterState) {
            case NPCState.ATTACKED:
                AttackedStateUpdate();
                break;
            case NPCState.ATTACKING:
                AttackingStateUpdate();
                break;
            case NPCState.PATROLING:
                PatrollingStateUpdate();
                break;
            case NPCState.LOSTTARGET:
                LostTargetStateUpdate();
                break;
            case NPCState.RELAXING:
                RelaxingStateUpdate();
                break;
            case NPCState.WORKING:
                WorkingStateUpdate();
                break;
            case NPCState.TALKINGWITHPLAYER:
                TalkingStateUpdate();
                break;
        }
    }

    /// <summary>
    /// Returns an array the same length as the overlap results. Slots that did not pass the filter
    /// stay null, so callers must skip nulls.
    /// </summary>
    protected virtual GameObject[] GetEnemiesInRange(Vector3 position, float radius) {

        // Get all colliders in Sphere area
        Collider[] col = Physics.OverlapSphere(position, radius);
        // Setup empty GameObject array for filtered enemies
        GameObject[] enemiesList = new GameObject[col.Length];

        for (int i = 0; i < col.Length; i++) {
            string tag = col[i].gameObject.tag;
            // Check the objext tag
            if (tag != this.tag && (tag == myEnemyTag1 || tag == myEnemyTag2 || tag == myEnemyTag3
                    || tag == "TrainingFacility")) {
                // Select only the character Objects with Stats and add them to the array
                if (col[i].GetComponent<Scr_CharacterStats>()) {
                    enemiesList[i] = col[i].gameObject;
                }
            }
        }
        return enemiesList;
    }

    /// <summary>
    /// Same-tag colliders other than this object. The array has nulls in the filtered-out slots,
    /// like GetEnemiesInRange.
    /// </summary>
    protected virtual GameObject[] GetFriendlyInRange(Vector3 position, float radius) {
        // Get all colliders in Sphere area
        Collider[] col = Physics.OverlapSphere(position, radius);
        // Setup empty GameObject array for filtered enemies
        GameObject[] friendsList = new GameObject[col.Length];
        for (int i = 0; i < col.Length; i++) {
            // Check the objext tag
            if (col[i].gameObject.CompareTag(this.tag) && col[i].gameObject != this.gameObject) {
                // Add Object to the array
                friendsList[i] = col[i].gameObject;
            }
        }

        return friendsList;
    }

    public GameObject DetectEnemy() {

        // initialize empty GameObject
        GameObject target = null;
        // set the circle area in front of the character
        Vector3 detectPos = transform.position + transform.forward * targetDetectionRadius + transform.up / 4;
        // get the enemies in the area and set a new enemies array
        GameObject[] enemies = GetEnemiesInRange(detectPos, targetDetectionRadius);
        // filter enemies array and select the closest enemy
        target = FindClosestObject(enemies, transform.position);

        // clear target if the object is Training Dummie
        if (target && target.CompareTag("TrainingFacility")) {
            target = null;
        }

        return target; // return target (Null or Closest Enemy)
    }

    /// <summary>
    /// Objects farther than 100000 units are never chosen. Null or empty input returns null.
    /// </summary>
    protected virtual GameObject FindClosestObject(GameObject[] objects, Vector3 origin) {

        // initialize empty GameObject
        GameObject target = null;
        // set a large value to the distance
        float minValue = 100000f;
        // for all objecst in the area:
        foreach (GameObject currentObj in objects) {
            // Skip iteration if null
            if (currentObj == null) continue;
            // calculate the currentObj distance to the current object (character)
            float distance = Vector3.Distance(currentObj.transform.position, origin);
            // if the calculated distance is lower than the minY, set the new minY
            // and select the currentObj as closest to target

            if (distance < minValue) {

                minValue = distance;
                target = currentObj;

            }

        }

        return target; // retunr the closest target (GameObject)

    }


    //SMOOTH ROTATION TOWARDS THE ATTACK TARGET
    public void LookAt(Vector3 _point) {
        // calculate direction to look at using the reference point
        Vector3 dir = _point - transform.position;
        // freeze the rotation X, Z axys
        dir.y = 0;
        // get the quaternion rotation of the direction
        Quaternion lookRot = Quaternion.LookRotation(dir);
        // transform it slerp [from origin, into destination, at what speed]
        lookRot = Quaternion.Slerp(transform.rotation, lookRot, 10 * Time.deltaTime);
        // apply the calculated rotation
        transform.rotation = lookRot;
    }

    // attcked state
    protected virtual void AttackedStateUpdate() {

        // if there is an attacker
        if (attacker) {
            // if nav enable, set destination to attacker
            if (navAgent.enabled)
                navAgent.SetDestination(attacker.transform.position);
            // Pass infromation to the closest Friendly characters in the prox
            GameObject[] friendlyList = GetFriendlyInRange(transform.position + transform.up / 4, 3);

            foreach (GameObject friend in friendlyList) {
                if (friend == null) continue;

                CharacterAI friendAi = friend.GetComponent<CharacterAI>();
                if (friendAi) {
                    // Sent every frame while in this state. Allies already ATTACKING ignore it in
                    // ReceiveMessage.
                    friendAi.ReceiveMessage("ImAttacked", attacker);
                }
            }

            // If character is coward, run away, unless attack
            if (isCoward && safeSpot) {
                //ITS A COWARD, RUN AWAY
                // RUN TO HIDE
                if (!navAgent.isActiveAndEnabled) navAgent.enabled = true;
                navAgent.SetDestination(safeSpot.position);

                float dis = Vector3.Distance(safeSpot.position, transform.position);
                // Within 0.3 units of safeSpot the counter runs down (20 s by default). The hide
                // trigger fires every frame during that time.
                if (dis < 0.3f) {
                    cawardCounter -= Time.deltaTime;
                    animCon.SetTrigger("CowardHide");
                    // after a periode, get back to normal
                    if (cawardCounter <= 0) {
                        cawardCounter = cawardCounterSave;
                        animCon.SetTrigger("BackToNormal");
                        // attacker is left set, so a later ATTACKED state still remembers it.
                        characterState = NPCState.RELAXING;
                    }
                }
            } else {
                characterState = NPCState.ATTACKING;
            }
        }
        // if there is not attacker and character is not coward
        else if (!isCoward) {
            // detect enemies
            attacker = DetectEnemy();

        }


    }

    /// <summary>
    /// Assumes attacker is non-null. Every path into ATTACKING sets it first.
    /// </summary>
    protected virtual void AttackingStateUpdate() {

        // face to attacker
        LookAt(attacker.transform.position);

        // Countdown for navAgent updater
        if (navUpdateCounter > 0) navUpdateCounter -= Time.deltaTime;
        // Disable character bubles speach
        if (bubleSpeachEnabled) BubbleSpechEnabled(false);
        // if it is ready to check the attacker
        if (checkIfAttackerIsDeadCounter < 0) {
            // if the attacker is dead, clear attacker and set to relaxing state
            if (attacker.GetComponent<Scr_CharacterStats>().enabled == false) {
                attacker = null;
                characterState = NPCState.RELAXING;
                return;
            }
            // set the waiting to ready
            checkIfAttackerIsDeadCounter = checkIfAttackerIsDeadCounterSave;
        }
        // if not ready, substract
        else {
            checkIfAttackerIsDeadCounter -= Time.deltaTime;
        }

        // substract to attack counter if not 0
        if (rdyToAttackCounter > 0) {
            rdyToAttackCounter -= Time.deltaTime;
        }

        // calculate distance
        float dis = Vector3.Distance(attacker.transform.position, transform.position);
        // initiate the navAgent if attacker not too near
        if (dis < characterLostTargetRange && navAgent.enabled
                && navAgent.destination != attacker.transform.position && navUpdateCounter <= 0) {
            // update the navupdatecounter and set toa new destination
            navUpdateCounter = navUpdateCounterSave;
            navAgent.SetDestination(attacker.transform.position);
        }

        // calculate the distance to home position
        float disToHome = Vector3.Distance(relaxingSpot, transform.position);
        // go the attack last spot if attacker is out of range or character is far from the home position
        if (dis > characterLostTargetRange || disToHome > 30) {
            // will assume attacker died far spot
            atkTargetLastSpot = attacker.transform.position;
            // set relaxing character state, or lost target when near home
            characterState = NPCState.RELAXING;
            if (disToHome > 25) {
                //knowing that the attacker location is going to be in last spot, set to relax spot
                navAgent.SetDestination(relaxingSpot);
                attacker = null;
                waitingForEnemy = 2;
            }
            //set waiting counter and go to the attack last spot
            else {
                waitingForEnemy = waitingForEnemySave;
                characterState = NPCState.LOSTTARGET;
            }
        }

        //attack
        // restart navAgent if enemy out of range

        if (dis >= 7 && rdyToAttackCounter > 0) {
            navAgent.enabled = true;
            //attack range
        } else if (hasRangeWeap && dis < 7) {
            // stop nav and attack if ready
            if (rdyToAttackCounter <= 0) {
                // The agent stays disabled after a ranged shot until the first branch or the
                // visibility check turns it back on.
                navAgent.enabled = false;
                rdyToAttackCounter = rdyToAttackCounterSave;
                Attack();
            }

            // if the enemy is near, attack
        } else if (dis < 1) {
            // attack if ready to attack
            if (rdyToAttackCounter <= 0) {
                rdyToAttackCounter = rdyToAttackCounterSave;
                Attack();
            }
        }
    }

    // state for a NPC that follows a waypoint begining with first
    protected virtual void PatrollingStateUpdate() {
        // calculate the distance to the set point
        float disToPatrolPoint = Vector3.Distance(patrolPoints[currentPatrolPoint].position, transform.position);
        // detect enemies when the detection is ready waiting
        rdyToDetectCounter -= Time.deltaTime;
        // DetectEnemy is called twice. Both calls see the same physics state within one frame.
        if (rdyToDetectCounter <= 0 && DetectEnemy()) {
            rdyToDetectCounter = rdyToDetectCounterSave;
            print("Enemy detected");
            attacker = DetectEnemy();
            characterState = NPCState.ATTACKING;
            waitingForEnemy = waitingForEnemySave;
            return;
        }

        // if the character is far from the point
        if (disToPatrolPoint > 1) {
            // if the set destination is not the looking point, and the navagent is enable, then set new destination
            if (navAgent.destination != patrolPoints[currentPatrolPoint].position && navAgent.enabled) {
                navAgent.SetDestination(patrolPoints[currentPatrolPoint].position);
            }
        } else {
            // create a wait in every point of the patrol
            waitingForEnemy -= Time.deltaTime;
            if (waitingForEnemy <= 0) {
                // after the wait, reset and attivate next point
                waitingForEnemy = waitingForEnemySave;
                // In random mode the last index always wraps to 0. A random pick can repeat the
                // current point.
                if (currentPatrolPoint < patrolPoints.Length - 1) {
                    // if random, set a random patrol point
                    if (isRandomPatrol) {
                        currentPatrolPoint = Random.Range(0, patrolPoints.Length);
                    } else {
                        currentPatrolPoint++;
                    }
                } else currentPatrolPoint = 0;//if it was the last point then reset to the first in the list
            }
        }
    }

    // State for when a NPC loses the target, it looks and goes to the las attack target spot
    protected virtual void LostTargetStateUpdate() {
        // look at the looking point
        LookAt(atkTargetLastSpot);
        // if the destination is not the attack spot and the navagent is disabled, enable it and set the new destination
        if (navAgent.destination != atkTargetLastSpot && !navAgent.enabled) {
            navAgent.enabled = true;
            navAgent.SetDestination(atkTargetLastSpot);
        }

        //calculate distances
        float dis = Vector3.Distance(attacker.transform.position, transform.position);
        float disToHome = Vector3.Distance(relaxingSpot, transform.position);

        // if the enemy gets in close range again, re-attack
        if (dis < 3 && disToHome < 30) {
            characterState = NPCState.ATTACKING;
        } else {
            // else start waiting time for the enemy to die (character has to ignore dead target)
            waitingForEnemy -= Time.deltaTime;
            // The same waitingForEnemy counter is shared with patrol dwell time and the
            // AttackingStateUpdate exit. Its value on entry sets how long the wait lasts.
            if (waitingForEnemy < 0) {
                // when the waiting time is over, reset and set the character to relaxing
                waitingForEnemy = waitingForEnemySave;
                attacker = null;
                characterState = NPCState.RELAXING;
            }
        }

    }
    // State where a NPC relax in a spot without tasks
    protected virtual void RelaxingStateUpdate() {
        // detect enemies when the detection is ready waiting
        rdyToDetectCounter -= Time.deltaTime;
        // Detection is skipped while an attacker is still set.
        if (attacker == null && rdyToDetectCounter <= 0) {
            if (!bubleSpeachEnabled) BubbleSpechEnabled(true);
            if (DetectEnemy()) {
                rdyToDetectCounter = rdyToDetectCounterSave;
                attacker = DetectEnemy();
                if (attacker) {
                    characterState = NPCState.ATTACKING;

                }
                return;
            }
        }

        // get patrolling points and set it into patrol state
        if (patrolPoints.Length > 0) {
            characterState = NPCState.PATROLING;
        }
    }

    protected virtual void WorkingStateUpdate() {
        // THIS WORKING STATE IS ONLY TO OVERRIDE THE ITEMS USE
    }

    protected virtual void TalkingStateUpdate() {
        // THIS CHARACTER DOES NOT HAVE THE TALKING STATE
    }

    /// <summary>
    /// Null attackers are ignored. A non-null one switches the state even if the character is
    /// already fighting.
    /// </summary>
    public virtual void Attacked(GameObject _attacker) {
        if (_attacker) {
            LookAt(_attacker.transform.position);
            attacker = _attacker;
            characterState = NPCState.ATTACKED;
            //Disable speach
            BubbleSpechEnabled(false);
        }
    }

    /// <summary>
    /// Alternates hands. Each branch hands the next attack to the other hand when that hand holds
    /// an item, or when the current hand is empty.
    /// </summary>
    protected virtual void Attack() {

        // create attack sphere and get all enemies in range
        Vector3 atkPos = transform.position + transform.forward / 3 + transform.up / 4;
        GameObject[] enemies = GetEnemiesInRange(atkPos, attackRadius);
        if (rightHandAttack) {
            animCon.SetTrigger("RightHandAttack");
            if (scrInv) {
                if (scrInv.rightHandItem)
                    scrInv.rightHandItem.GetComponent<Scr_Item>().Use(gameObject, "Right");
                else
                    rightHandAttack = false;

                if (scrInv.leftHandItem)
                    rightHandAttack = false;
            } else {
                rightHandAttack = false;
            }
        } else {
            animCon.SetTrigger("LeftHandAttack");
            if (scrInv) {
                if (scrInv.leftHandItem)
                    scrInv.leftHandItem.GetComponent<Scr_Item>().Use(gameObject, "Left");
                else
                    rightHandAttack = true;

                if (scrInv.rightHandItem)
                    rightHandAttack = true;
            } else {
                rightHandAttack = true;
            }

        }

        // Give out Dmg
        if (scrInv && attacker && !scrInv.leftHandItem && !scrInv.rightHandItem
                && attacker.tag != gameObject.tag && attacker.CompareTag("Player")) {
            Scr_CharacterStats statsEnemy = attacker.GetComponent<Scr_CharacterStats>();
            statsEnemy.TakeDmg(scrStats.atk.GetValue(), string.Empty, gameObject);

        } else {
            foreach (GameObject enemy in enemies) {
                if (enemy == null) continue;

                Scr_CharacterStats statsEnemy = enemy.GetComponent<Scr_CharacterStats>();
                if (statsEnemy) {
                    statsEnemy.TakeDmg(scrStats.atk.GetValue(), string.Empty, gameObject);
                }
                // break sits outside the stats check, but GetEnemiesInRange only keeps objects
                // that have stats.
                break;
            }
        }
    }

    protected virtual void SpecialAttack() { }

    /// <summary>
    /// Character receive messages 
    /// MeDie does nothing
    /// ImAttacked sets the friendlie to attack state to the current Character Attacker
    /// </summary>
    /// <param name="message"></param>
    /// <param name="attacker"></param>
    public virtual void ReceiveMessage(string message, GameObject attacker) {
        switch (message) {
            case "MeDie":
                break;
            case "ImAttacked":
                // Allies already ATTACKING keep their current target.
                if (characterState != NPCState.ATTACKING) {
                    this.attacker = attacker;
                    characterState = NPCState.ATTACKED;
                }
                break;
        }
    }

    /// <summary>
    /// Both the component and the cached flag change only when a bubble speech component exists.
    /// Without one the flag stays true, so this is not called again.
    /// </summary>
    public void BubbleSpechEnabled(bool enabled) {

        Scr_BubbleSpeech bubleSpeach = GetComponent<Scr_BubbleSpeech>();
        if (bubleSpeach) {
            bubleSpeach.enabled = enabled;
            bubleSpeachEnabled = enabled;
        }
    }


    // HELPER FUNCTIONS
    void CheckIfPlayerInRange() {
        // if there is no playerRefere
        if (!player) return;

        float dis = Vector3.Distance(transform.position, player.transform.position);
        // if Character is not visible for player and far
        if (!rend.isVisible && dis > 27) {
            navAgent.enabled = false;
        } else {
            navAgent.enabled = true;
        }
    }
    #region Overrides

    public void OnEnable() {
        // Start schedules the first check; this brings it back after OnDisable cancelled it.
        if (player && patrolPointsManager) InvokeRepeating("CheckIfPlayerInRange", 0.5f, 0.5f);
    }

    public void OnDisable() {
        CancelInvoke();
    }
    #endregion
}

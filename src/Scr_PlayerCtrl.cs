/*
 * Moves and steers the player from keyboard and mouse, regenerates mana and stamina, and handles
 * jumping, attacks and the F interaction. Each frame Update pushes the raw axes to
 * Scr_PlayerAnimator. It then either runs an interaction, waits out the interaction cooldown, or
 * rotates and moves; Q/E turning and the Space jump run regardless of that choice. Attacks arrive
 * from Scr_PlayerAnimator and go through the hand items held by Scr_Inventory or, bare-handed,
 * through an overlap sphere in front of the mesh. Sliders and the camera point are found by object
 * name in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class Scr_PlayerCtrl : MonoBehaviour {

    public float moveSpeed;
    public float runSpeed;
    public float blockMoveSpeed;
    public float rotateSpeed;
    public float maxSpeed;
    public float stamina;
    public float mana;

    /// <summary>
    /// Minimum time between jumps, in seconds.
    /// </summary>
    private float readyToJumpCounterSave = 1f;
    private float readyToJumpCounter;
    /// <summary>
    /// While positive, rotation and movement are suspended. InteractPickUp sets it to 0.7, 0.85 or
    /// 1 s.
    /// </summary>
    private float interactPickupCounter;
    private bool isGrounded = true;
    public bool isBlocking;

    private Scr_PlayerAnimator scrPlayerAnim;
    private Animator animCtrl;
    private Scr_Inventory scrInventory;
    public Scr_LittleKnightStats scrStats;

    public GameObject mesh;
    public GameObject cam;

    private Vector3 playerPreviousPosition;

    private Rigidbody rigid;

    public Slider staminaSlider;
    public Slider manaSlider;

    public bool isFPerson;

    // Use this for initialization
    void Start() {
        staminaSlider = GameObject.Find("StaminaSlider").GetComponent<Slider>();
        manaSlider = GameObject.Find("ManaSlider").GetComponent<Slider>();
        // Sliders take a 0–1 fraction, so stamina and mana run on a 0–100 scale.
        staminaSlider.value = stamina / 100;
        cam = GameObject.Find("CameraPoint");
        scrStats = GetComponent<Scr_LittleKnightStats>();
        scrInventory = GetComponent<Scr_Inventory>();
        scrPlayerAnim = GetComponent<Scr_PlayerAnimator>();

        mesh = transform.GetChild(0).gameObject;
        animCtrl = mesh.GetComponent<Animator>();
        rigid = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        // Mana regains 3 per second. The check happens before adding, so mana can end a frame
        // slightly above 100.
        if (mana < 100)
            mana += Time.deltaTime * 3;
        manaSlider.value = mana / 100;


        readyToJumpCounter -= Time.deltaTime;

        float h = Input.GetAxisRaw("Horizontal");
        float v = Input.GetAxisRaw("Vertical");

        scrPlayerAnim.SetHV(h, v);


        // A successful F press skips movement on that frame. Afterwards the cooldown blocks
        // turning and walking until it runs out, holding the character still for 0.7–1 s.
        if (Input.GetKeyDown(KeyCode.F) && interactPickupCounter <= 0)
        {
            InteractPickUp();
        }
        else if (interactPickupCounter > 0)
        {
            interactPickupCounter -= Time.deltaTime;
        }
        else
        {
            Rotate();

            Movement(h, v);
        }

        if (Input.GetKey(KeyCode.Q))
        {
            // Q and E turn the body at 150°/s and turn the camera point by the same amount so the
            // view follows.
            transform.Rotate(new Vector3(0, -150, 0) * Time.deltaTime);
            cam.transform.Rotate(new Vector3(0, -150, 0) * Time.deltaTime);
        }
        else if (Input.GetKey(KeyCode.E))
        {
            transform.Rotate(new Vector3(0, 150, 0) * Time.deltaTime);
            cam.transform.Rotate(new Vector3(0, 150, 0) * Time.deltaTime);
        }

        if (Input.GetKeyDown(KeyCode.Space) && rigid)
        {
            // A jump needs vertical speed of at most 0.1 and the one-second cooldown expired. The
            // force uses the default force mode for that single frame.
            if (rigid.velocity.y <= 0.1 && readyToJumpCounter <= 0)
            {
                readyToJumpCounter = readyToJumpCounterSave;
                rigid.AddForce(Vector3.up * 9500);
            }
        }
    }

    /// <summary>
    /// Any handID other than Right or Left returns false. The caller must make sure the hand item
    /// exists, as Attack does.
    /// </summary>
    private bool UseHandItem(string handID)
    {
        bool dmgIsDone = false;
        if (handID == "Right")
        {
            Scr_Item rightItemComponent = scrInventory.rightHandItem.GetComponent<Scr_Item>();
            dmgIsDone = rightItemComponent.Use(gameObject, handID);
        }
        else if (handID == "Left")
        {
            Scr_Item leftItemComponent = scrInventory.leftHandItem.GetComponent<Scr_Item>();
            dmgIsDone = leftItemComponent.Use(gameObject, handID);
        }
        return dmgIsDone;
    }

    /// <summary>
    /// Attack or Use item in hand if exists.
    /// </summary>
    /// <param name="hand">What hand starts the attack. It decides, if that hand exists - to use or not item.</param>
    public virtual void Attack(string hand)
    {
        // A successful hand-item use adds 0.02 to strengthProcess. A hand without an item, or any
        // other hand value, falls back to an unarmed hit.
        if (hand == "Right" && scrInventory.rightHandItem != null) 
        {
            print("Use right hand item: " + hand); 
            bool dmgIsDone = UseHandItem(hand);
            if (dmgIsDone) 
            {
                scrStats.strengthProcess += 0.02f;
                print(scrStats.strengthProcess);
            }
        }
        else if (hand == "Left" && scrInventory.leftHandItem != null) 
        {
            print("Use left hand item: " + scrInventory.leftHandItem);
            bool dmgIsDone = UseHandItem(hand);
            if (dmgIsDone) 
            {
                scrStats.strengthProcess += 0.02f;
                print(scrStats.strengthProcess);
            }
        }
        else  {
            AttackDealDmg();
        }

        // The strength UI refreshes after every attack, whether or not it hit.
        scrStats.UpdateStrengthUI();
    }

    private void AttackDealDmg()
    {
        // The sphere has radius 0.3 and is centred a third of a unit up and half a unit ahead of
        // the mesh; OnDrawGizmosSelected draws the same sphere, so change both together. Every
        // qualifying collider inside takes base attack damage, and each hit adds 0.01 strength
        // progress for characters or 0.001 for destroyables.
        Collider[] colls = Physics.OverlapSphere(mesh.transform.position + Vector3.up / 3 + (mesh.transform.forward / 2), 0.3f);
        for (int i = 0; i < colls.Length; i++) {
            if (colls[i].gameObject.CompareTag("Enemy") ||
                colls[i].gameObject.CompareTag("NPC") ||
                colls[i].gameObject.CompareTag("Monster") ||
                colls[i].gameObject.CompareTag("TrainingFacility")) 
            {
                var targetStats = colls[i].GetComponent<Scr_CharacterStats>();
                if (targetStats) 
                {
                    targetStats.TakeDmg(scrStats.atk.GetBaseValue(), string.Empty, gameObject);
					scrStats.strengthProcess += 0.01f;
                }
            }
            else if (colls[i].gameObject.CompareTag("Destroyable"))
            {
                var targetStats = colls[i].GetComponent<Scr_CharacterStats>();
                if (targetStats) 
                {
                    targetStats.TakeDmg(scrStats.atk.GetBaseValue(), string.Empty, gameObject);
					scrStats.strengthProcess += 0.001f;
                }
            }
        }
    }

    /// <summary>
    /// Scans 0.6 units around the player. Priority goes to any consumable (the last one the overlap
    /// returns, not the nearest), then the nearest other item closer than 1, then the nearest
    /// interaction closer than 1. A SaveSpot is handled inside the loop: it moves the player to its
    /// first child and saves, without stopping the pickup below.
    /// </summary>
    virtual protected void InteractPickUp()
    {
        GameObject nearestItem = null;
        GameObject consumableItem = null;
        GameObject nearestInteraction = null;

        float nearestItemDist = 1f;
        float nearestInteractionDist = 1f;

        Collider[] colls = Physics.OverlapSphere(transform.position, 0.6f);

        for (int i = 0; i < colls.Length; i++) 
        {
            var item = colls[i].GetComponent<Scr_Item>();
            if (item) 
            {
                if (item.itemType == ItemType.CONSUMABLE)
                {
                    consumableItem = colls[i].gameObject;
                }
                else if (Vector3.Distance(colls[i].transform.position, transform.position) < nearestItemDist) 
                {
                    nearestItemDist = Vector3.Distance(colls[i].transform.position, transform.position);
                    nearestItem = colls[i].gameObject;
                }
            }
            else if (colls[i].GetComponent<Interaction_Scr>()) 
            {
                if (Vector3.Distance(colls[i].transform.position, transform.position) < nearestInteractionDist) 
                {
                    nearestInteractionDist = Vector3.Distance(colls[i].transform.position, transform.position);
                    nearestInteraction = colls[i].gameObject;
                }
            }
            else if (colls[i].gameObject.CompareTag("SaveSpot"))
            {
                transform.position = colls[i].transform.GetChild(0).transform.position;

                mesh.transform.rotation = colls[i].transform.GetChild(0).transform.rotation;
                animCtrl.SetBool("BedStatus", true);
                animCtrl.SetTrigger("BedTrigger");
                scrStats.Save();
            }
        }

        if (consumableItem)
        {
            scrInventory.PickUpItem(consumableItem);
            // Each branch sets its own cooldown and turns the mesh to face the target at once,
            // since Rotate with a point skips smoothing.
            interactPickupCounter = 0.7f;
            Rotate(consumableItem.transform);
        }
        else if (nearestItem)
        {
            scrInventory.PickUpItem(nearestItem);
            interactPickupCounter = 0.85f;
            Rotate(nearestItem.transform);
        }
        else if (nearestInteraction) 
        {
            nearestInteraction.GetComponent<Interaction_Scr>().Interact();
            interactPickupCounter = 1f;
            Rotate(nearestInteraction.transform);
        }
        
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(mesh.transform.position + Vector3.up / 3 + (mesh.transform.forward / 2), 0.3f);
    }

    private void Movement(float h, float v)
    {
        // The clamp writes back to moveSpeed, so a speed raised above maxSpeed is lost for good.
        if (moveSpeed > maxSpeed)
        {
            moveSpeed = maxSpeed;
        }

        float tempMS = moveSpeed;

        // Blocking takes precedence over running, and the result never goes below zero: moveSpeed
        // 3 with blockMoveSpeed 5 gives 0.
        if (isBlocking)
        {
            tempMS -= blockMoveSpeed;
            if (tempMS < 0)
            {
                tempMS = 0;
            }
        }
        else if (Input.GetKey(KeyCode.LeftShift) && stamina > 0)
        {
            tempMS += runSpeed;
            stamina -= Time.deltaTime * 10f;
        }
        else if (stamina < 100 && !Input.GetKey(KeyCode.LeftShift))
        {
            stamina += Time.deltaTime * 3;
        }

        staminaSlider.value = stamina / 100;


        animCtrl.SetFloat("MoveMultiplier", tempMS);

        // Normalizing keeps diagonal input as fast as straight input. Movement is in the player's
        // local space, which Q and E rotate.
        Vector3 newPos = new Vector3(h, 0, v).normalized * tempMS * Time.deltaTime;

        transform.Translate(newPos, Space.Self);
    }

    private void Rotate(Transform _point = null)
    {
        // First person turns the body by the mouse's horizontal offset from screen centre, with a
        // dead zone of 0.1 either side. For example, the mouse at 80% of the width gives 0.3 × 720
        // = 216°/s.
        if (isFPerson)
        {
            Vector3 mousePos = Camera.main.ScreenToViewportPoint(Input.mousePosition);
            mousePos.x -= 0.5f;

            if (mousePos.x > 0.1f || mousePos.x < -0.1f)
                transform.RotateAround(transform.position, Vector3.up, mousePos.x * 720 * Time.deltaTime);

            return;
        }

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        RaycastHit hit;

        // Only hits on TerrainLayer within 1000 units steer the mesh. With no hit the mesh keeps
        // its rotation, even when a target point is given.
        LayerMask layerMask = LayerMask.GetMask("TerrainLayer");

        if (Physics.Raycast(ray, out hit, 1000, layerMask))
        {
            Vector3 targetPoint = hit.point - mesh.transform.position;

            if (_point)
            {
                targetPoint = _point.position - mesh.transform.position;
            }

            // Flattening y keeps the mesh upright.
            targetPoint.y = 0;

            Quaternion targetRot = Quaternion.LookRotation(targetPoint);

            // Free aiming turns gradually by rotateSpeed × deltaTime, while a given target is
            // faced at once.
            if (!_point)
            {
                targetRot = Quaternion.Slerp(mesh.transform.rotation, targetRot, rotateSpeed * Time.deltaTime);
            }

            mesh.transform.rotation = targetRot;
        }
    }

    /// <summary>
    /// Each call measures from the position stored by the previous call. A second call within the
    /// same frame therefore returns 0.
    /// </summary>
    public float GetPlayerVelocity()
    {
        var speed = (transform.position - playerPreviousPosition).magnitude / Time.deltaTime;
        playerPreviousPosition = transform.position;
        return speed;
    }
}

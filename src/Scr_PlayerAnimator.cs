/*
 * Drives the character Animator from movement input and mouse buttons. Scr_PlayerCtrl feeds raw
 * axes through SetHV, and Update turns them into the mesh's facing before writing them to the
 * animator. Mouse clicks in fight state become attacks forwarded back to Scr_PlayerCtrl.Attack, or
 * shield blocks. Other scripts set the hand, shield, pickup, death and overweight parameters
 * through the public methods.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Scr_PlayerAnimator : MonoBehaviour 
{
    private float h;
    private float v;
    public bool isFightState;
    public bool hasShield;
    private float ev;
	public Animator animCtrl;

    private Scr_PlayerCtrl scrPlayerCtrl;

    private float attackCounter;

    private string attackSide = string.Empty;

    private GameObject mesh;
    /// <summary>
    /// Attack cooldown in seconds. attackCounter counts down from it, and attackSide remembers the
    /// last hand until the counter reaches zero.
    /// </summary>
    private float attackCounterSave = 0.6f;

    // Use this for initialization
    void Start() 
    {
        scrPlayerCtrl = GetComponent<Scr_PlayerCtrl>();
        mesh = transform.GetChild(0).gameObject;

        animCtrl = mesh.GetComponent<Animator>();
	}


    // Update is called once per frame
    void Update() 
    {
        if (attackCounter > 0) {
            attackCounter -= Time.deltaTime;
        } else {
            attackSide = string.Empty;
        }

        if (Input.GetKeyDown(KeyCode.Tab)) {
			isFightState = !isFightState;
			animCtrl.SetBool ("IsFightState", isFightState);
		}

        // The mesh's yaw rotates the movement vector into the mesh's own frame in 90° sectors. For
        // example, yaw 90 with input h 1, v 0 gives VelocityY 1 and VelocityX 0. ev keeps the
        // original v because v is overwritten before h is computed. Yaws from 315 to 45, and the
        // exact boundaries, leave the values unchanged.
        if (mesh.transform.localEulerAngles.y > 45 &&
           mesh.transform.localEulerAngles.y < 135) {
            v = h;
            h = -ev;
        }
        else if (mesh.transform.localEulerAngles.y > 135 &&
              mesh.transform.localEulerAngles.y < 225) {
            h = -h;
            v = -v;
        }
        else if (mesh.transform.localEulerAngles.y > 225 &&
            mesh.transform.localEulerAngles.y < 315) {
            v = -h;
            h = ev;
        }

        animCtrl.SetFloat("VelocityX", h);
		animCtrl.SetFloat("VelocityY", v);

        // Clicks made over UI elements never attack.
        if (isFightState && !EventSystem.current.IsPointerOverGameObject()) {
            // The same hand cannot attack again until attackCounter runs out (0.6 s). The other
            // hand may follow as soon as one frame has lowered the counter below 0.6, giving a
            // quick right-then-left combo.
            if (Input.GetMouseButtonDown(0) &&
                attackSide != "Right" &&
                attackCounter < attackCounterSave) {
                attackSide = "Right";
                animCtrl.SetTrigger("RightHandAttack");
                scrPlayerCtrl.Attack("Right");
                attackCounter = attackCounterSave;
            }
            if (Input.GetMouseButtonDown(1) &&
                !hasShield &&
                attackSide != "Left" &&
                attackCounter < attackCounterSave) {
                attackSide = "Left";
                animCtrl.SetTrigger("LeftHandAttack");
                scrPlayerCtrl.Attack("Left");
                attackCounter = attackCounterSave;
            }
            else if (Input.GetMouseButtonDown(1) &&
                hasShield) {
                animCtrl.SetBool("IsBlocking", hasShield);
                animCtrl.SetTrigger("LeftHandAttack");
                scrPlayerCtrl.isBlocking = true;
            }
            if (Input.GetMouseButtonUp(1) &&
                hasShield) {
                animCtrl.SetBool("IsBlocking", false);
                scrPlayerCtrl.isBlocking = false;
            }
        }
        if (!isFightState &&
                !EventSystem.current.IsPointerOverGameObject() &&
                Input.GetMouseButtonUp(0) ||
                Input.GetMouseButtonUp(1)) {
			isFightState = true;
			animCtrl.SetBool ("IsFightState", isFightState);
		}
	}

    /// <summary>
    /// Shield sets HasShield, and disarming Left also clears it because the shield sits in the left
    /// hand. Arming Left with a weapon leaves HasShield unchanged.
    /// </summary>
    public void SetHandArmed(string hand, bool armed) 
    {
        if (hand == "Right") {
            animCtrl.SetBool ("RightHandArmed", armed);
        }

        if (hand == "Left") {
            animCtrl.SetBool ("LeftHandArmed", armed);
        }

        if (hand == "Shield" ||
           !armed && hand == "Left") {
            hasShield = armed;
            animCtrl.SetBool ("HasShield", armed);
        }

    }

    /// <summary>
    /// ev keeps the raw vertical axis for the sector remap in Update.
    /// </summary>
    public void SetHV(float _h, float _v) {
        h = _h;
        v = _v;
        ev = v;
    }

    public void PickUpAnim() {
        animCtrl.SetTrigger("PickUp");
    }

    public void DeathAnim() {
        animCtrl.SetTrigger("Death");

        // Disabling the component stops Update, so no further input reaches the animator or
        // triggers attacks.
        enabled = false;
    }

    public void OverWeightAnim(bool isOverweight) {
        animCtrl.SetBool("OverweigthStatus", isOverweight);
        animCtrl.SetTrigger("OverweigthTrigger");
    }

    public void DisableShield() {
        animCtrl.SetBool("IsBlocking", hasShield);
        scrPlayerCtrl.isBlocking = false;
    }
}

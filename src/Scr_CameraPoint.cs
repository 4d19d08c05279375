using UnityEngine;

/// <summary>
/// Rig that eases toward the object tagged "Player" each frame; its first child is the camera,
/// which keeps camOffset as its local position in third person and sits at fpPoint in first person.
/// </summary>
public class Scr_CameraPoint : MonoBehaviour
{
    GameObject target; //Can be changed for other purposes.
    public Vector3 playerPreviousPosition; //Store the player's previous position in time.
    public Vector3 camOffset;
    public GameObject cam;
    public GameObject fpPoint;
    bool isFPerson;
    public AudioClip defaultAudio;
    AudioSource audioSource;
    float cameraMovementInterpolationSpeed = 6f;

    // Use this for initialization
    private void Start()
    {
        audioSource = GetComponent<AudioSource>();
        cam = transform.GetChild(0).gameObject;
        cam.transform.position = transform.position + camOffset;
        // A scene with no object tagged "Player" removes this component at once, so Update never
        // runs without a target.
        target = GameObject.FindGameObjectWithTag("Player");
        if (target == null)
        {
            Destroy(this);
        }
    }

    // Update is called once per frame
    private void Update()
    {
        // Covers the target being destroyed later, or SwitchTarget being passed null.
        if (!target)
        {
            Destroy(this);
            return;
        }

        if (Input.GetKeyDown(KeyCode.L))
        {//Change view to 1st person.
            SwitchToFPerson();
        }

        // In first person the rig snaps onto the target, the camera sits at the player's fpPoint
        // (following a soul, it keeps its place on the rig) and copies the rotation of the target's
        // first child, skipping look-at, occlusion and smoothing.
        if (isFPerson)
        {
            //Set to position of the player.
            transform.position = target.transform.position;
            if (target.CompareTag("Player"))
            {
                cam.transform.position = fpPoint.transform.position;
            }
            cam.transform.rotation = target.transform.GetChild(0).rotation;
            return;
        }
                
        LookAt();
        CheckIfInView(); //Check if the player is blocked by an object.

        //Calculate player speed. [I don't want to use rigidbody.velocity to calculate this speed]
        Vector3 playerMoveValue = (target.transform.position - playerPreviousPosition).normalized;        
        float playerMoveDistance = (target.transform.position - playerPreviousPosition).magnitude;
        //Calculate player speed here. Using Distance(which travelled by player) / Time.deltaTime (which time passed between Update calls).
        float playerSpeed = playerMoveDistance / Time.deltaTime;
        playerPreviousPosition = target.transform.position;

        // finalPlayerSpeed is computed but never read; the follow below ignores it.
        Vector3 finalPlayerSpeed = playerMoveValue * playerSpeed;
        Vector3 from = transform.position;
        // The fraction moved per frame is 0.5 * deltaTime * 6, e.g. 0.05 of the remaining gap at
        // 60 fps, so the rig trails the player and never quite reaches it.
        Vector3 to = Vector3.Lerp(from, target.transform.position, 0.5f * Time.deltaTime * cameraMovementInterpolationSpeed);
        transform.position = to;
    }

    /// <summary>
    /// Toggles both this rig's flag and Scr_PlayerCtrl.isFPerson, so the two always change
    /// together.
    /// </summary>
    void SwitchToFPerson()
    {
        if (!isFPerson)
        {
            cam.transform.position = fpPoint.transform.position;
            cam.transform.rotation = target.transform.GetChild(0).rotation;
            // A near plane of 0.03 keeps geometry close to the head from being clipped in first
            // person; 0.3 is restored on leaving it.
            cam.GetComponent<Camera>().nearClipPlane = 0.03f;
            isFPerson = true;
            target.GetComponent<Scr_PlayerCtrl>().isFPerson = true;
        }
        else
        {
            cam.GetComponent<Camera>().nearClipPlane = 0.3f;
            isFPerson = false;
            target.GetComponent<Scr_PlayerCtrl>().isFPerson = false;
        }
    }

    //If you create more characters which didn't tagged as "Player" add a statement to tag.
    void CheckIfInView()
    {
        Ray ray = new Ray(cam.transform.position, (target.transform.position - cam.transform.position).normalized);

        RaycastHit hit;

        if (Physics.Raycast(ray, out hit))
        {
            if (!hit.transform.CompareTag("Player") && !hit.transform.CompareTag("PlayerSoul") && !hit.transform.CompareTag("Enemy") && !hit.transform.CompareTag("NPC"))
            {//Zoom in to the player if something between to camera and the player
                // Drops x and z, keeping the offset height, so the camera moves in over the
                // target; at factor deltaTime * 1 this takes several seconds.
                cam.transform.localPosition = Vector3.Lerp(cam.transform.localPosition, new Vector3(0, camOffset.y, 0), Time.deltaTime * 1f);
            }
            else if (hit.transform.CompareTag("Player") || hit.transform.CompareTag("PlayerSoul") || hit.transform.CompareTag("Enemy") || hit.transform.CompareTag("NPC"))
            {//Zoom out from the player. Problem is when too close Player isn't visible by the camera but isTrigger on.
             //if Something will be a problem we can add a tag (something like PlayerMesh) to detect if our player is really visible by the camera.

                if (CheckPos(-cam.transform.up / 18))
                {
                    cam.transform.localPosition = Vector3.Lerp(cam.transform.localPosition, camOffset, Time.deltaTime * 1f);
                }

            }
        }
    }

    /// <summary>
    /// True only when the first collider hit from the shifted origin is tagged "Player"; hitting
    /// nothing or anything else returns false.
    /// </summary>
    bool CheckPos(Vector3 _amount)
    {
        Ray ray = new Ray(cam.transform.position + _amount, (target.transform.position - cam.transform.position).normalized);

        RaycastHit hit;

        if (Physics.Raycast(ray, out hit))
        {
            if (hit.transform.CompareTag("Player"))
            {
                return true;
            }
        }

        return false;
    }

    void LookAt()
    {
        // Aims 1.5 units above the target's pivot.
        Quaternion desiredRotation = Quaternion.LookRotation((target.transform.position + (Vector3.up * 1.5f)) - cam.transform.position); //rotates the camera so that it matches our desired rotation.
        // At 100 * deltaTime the factor is 1 or more at about 100 fps or lower, so the rotation
        // usually snaps rather than eases.
        cam.transform.rotation = Quaternion.Slerp(cam.transform.rotation, desiredRotation, 100 * Time.deltaTime);
    }

    /// <summary>
    /// The first-person path and SwitchToFPerson still fetch the new target's first child and its
    /// Scr_PlayerCtrl.
    /// </summary>
    public void SwitchTarget(GameObject _target)
    {
        target = _target;
    }

    public void AudioToDefault()
    {
        audioSource.clip = defaultAudio;
        audioSource.Play();
    }

    public void NewAudio(AudioClip _audio)
    {
        audioSource.clip = _audio;
        audioSource.Play();
    }
}

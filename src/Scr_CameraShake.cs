/*
 * Each time it is enabled, this shakes the camera's local position around where it stood on
 * enable. When time runs out, it restores that position and disables itself.
 */
using UnityEngine;

public class Scr_CameraShake : MonoBehaviour
{

    public Transform camTransform;
    public float shakeDuration;
    public float shakeAmount = 0.7f;
    public float decreaseFactor = 1.0f;

    Vector3 originalPos;

    void Awake()
    {
        if (camTransform == null) { camTransform = GameObject.Find ("Main Camera").transform; }
    }

    void OnEnable()
    {
        // Random.Range with ints excludes the maximum, so the shake lasts 1 or 2 seconds.
        shakeDuration = Random.Range(1,3);
        originalPos = camTransform.localPosition;
    }

    private void Update()
    {
        if (shakeDuration > 0)
        {
            camTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;

            shakeDuration -= Time.deltaTime * decreaseFactor;
        }
        else
        {
            shakeDuration = 0f;
            camTransform.localPosition = originalPos;
            this.enabled = false;
        }
    }
}

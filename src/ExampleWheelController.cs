/*
 * Spins a rigidbody around its local x axis while the up or down arrow is held, and feeds the
 * resulting spin rate into a material's motion amount property on the assigned renderer.
 */
using UnityEngine;

public class ExampleWheelController : MonoBehaviour
{

    public float acceleration;
    public Renderer motionVectorRenderer; // We constantly need to change a material's property.


    private Rigidbody m_Rigidbody;


    void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        // Raises the angular speed cap to 100 so the added torque can keep spinning the wheel well
        // past the rigidbody's default limit.
        m_Rigidbody.maxAngularVelocity = 100f;
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.UpArrow))
        {
            m_Rigidbody.AddRelativeTorque(new Vector3(-1f * acceleration, 0f, 0f), ForceMode.Acceleration);
        }
        else if (Input.GetKey(KeyCode.DownArrow))
        {
            m_Rigidbody.AddRelativeTorque(new Vector3(1f * acceleration, 0f, 0f), ForceMode.Acceleration);
        }

        // Spin is scaled down and clamped below. For example, -20 rad/s on x gives 0.2, and 50
        // rad/s gives -0.5, which is clamped to -0.25.
        float motionAmount = -m_Rigidbody.angularVelocity.x / 100f; // The angular velocity alone is not significant enough to hog our vectors.

        if (motionVectorRenderer)
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(motionAmount, -0.25f, 0.25f));
    }
    private static class Uniforms
    {
        /// <summary>
        /// The property ID is looked up once, so per-frame SetFloat calls avoid a string lookup.
        /// </summary>
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }
}

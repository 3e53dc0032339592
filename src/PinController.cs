/*
 * Flags a pin as down once it drifts from the pose recorded in Start, and can restore that pose
 * and clear the flag.
 */
using UnityEngine;

public class PinController : MonoBehaviour
{
    public int PinID;
   
    [HideInInspector]
    public bool isDown = false;

    private Rigidbody PinRigidbody;

    private Quaternion initialRotation;
    private Vector3 initialPosition;
   
	// Use this for initialization
	void Start ()
    {
        initialPosition = transform.position;
        initialRotation = transform.rotation;

        PinRigidbody = GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
        // Only position counts: moving more than 0.05 units sets the flag, but tilting in place
        // never does.
        if ((transform.position - initialPosition).magnitude > 0.05f && isDown == false)
        {
            isDown = true;
        }
    }

    public void resetPin()
    {
        // The body is made kinematic while its transform is set back.
        PinRigidbody.isKinematic = true;

        transform.position = initialPosition;
        transform.rotation = initialRotation;

        PinRigidbody.isKinematic = false;

        isDown = false;
    }
}

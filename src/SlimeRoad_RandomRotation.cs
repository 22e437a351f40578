/*
 * Spins the attached rigidbody with random torque every frame while the controller's state is
 * anything other than S0_None, and zeroes its spin otherwise.
 */
using UnityEngine;

public class SlimeRoad_RandomRotation : MonoBehaviour {
    private Rigidbody rb;
    private SlimeRoad_Controller slimeRoad_Controller;

    [Header("Custom Rotation")]
    public bool isCustomRotation;
    public Vector3 customAxis;

    void Start () {
        rb = GetComponent<Rigidbody>();
        slimeRoad_Controller = SlimeRoad_Controller.Instance;
    }
	
	void Update () {
        if (slimeRoad_Controller.state != SlimeRoad_Controller_State.S0_None) {
            if (!isCustomRotation) {
                rb.AddRelativeTorque(Random.insideUnitSphere * 5f);
            } else {
                // With a custom axis, the torque stays along customAxis in local space and is
                // scaled by a random factor between −1 and 1.
                rb.AddRelativeTorque(customAxis * Random.Range(-1f, 1f));
            }
        } else {
            rb.angularVelocity = Vector3.zero;
        }
	}
}

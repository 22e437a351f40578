/*
 * Spins its object about a world axis every frame while the shared controller is in any state
 * other than S0_None or S6_End.
 */
using UnityEngine;

public class SR_RandomRotation : MonoBehaviour {
    private SR_Controller controller;

    [Header("Custom Rotation")]
    public Vector3 customAxis;

    private void Start() {
        controller = SR_Controller.Instance;
    }

    private void Update() {
        if (controller.state != SR_Controller_State.S0_None && controller.state != SR_Controller_State.S6_End) {
            // customAxis holds degrees per second for each axis, scaled by game time.
            transform.Rotate(customAxis * Time.deltaTime, Space.World);
        }
    }
}

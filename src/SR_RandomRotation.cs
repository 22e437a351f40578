using UnityEngine;

public class SR_RandomRotation : MonoBehaviour {
    private SR_Controller SR_Controller;

    [Header("Custom Rotation")]
    public Vector3 customAxis;

    private void Start() {
        SR_Controller = SR_Controller.Instance;
    }

    private void Update() {
        // The object spins only while a game is in progress. It follows scaled time, so it slows
        // along with time-slow effects.
        if (SR_Controller.state != SR_Controller_State.S0_None && SR_Controller.state != SR_Controller_State.S6_End) {
            transform.Rotate(customAxis * Time.deltaTime, Space.World);
        }
    }
}

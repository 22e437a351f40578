using UnityEngine;

/// <summary>
/// Drives the ballCont rigidbody from the input axes.
/// </summary>
public class BallControll : MonoBehaviour
{
    private Transform posBall;
    public GameObject ballCont;
    private Rigidbody balRig;
    private float ballPosHor;
    private float ballPosVer;
    public float jumpForce = 1f;
    public float spBall = 1f;
    void Start()
    {
        balRig = ballCont.GetComponent<Rigidbody>();
    }


    void FixedUpdate()
    {
        ballPosHor += Input.GetAxis("Horizontal");
        ballPosVer += Input.GetAxis("Vertical");

        // Once a physics step, where Time.deltaTime is the fixed step, so each step pushes by
        // spBall whatever the frame rate.
        balRig.AddForce((transform.right * ballPosHor + transform.forward * ballPosVer)*spBall/Time.deltaTime);
        ballPosHor = ballPosVer = 0f;

    }

    /// <summary>
    /// Each press adds one step's push on top of the axes; the next FixedUpdate spends it.
    /// </summary>
    public void MovR()
    {
        ballPosHor = 1f;
    }
    public void MovL()
    {
        ballPosHor = -1f;
    }
    public void MovU()
    {
        ballPosVer = 1f;
    }
    public void MovD()
    {
        ballPosVer = -1f;
    }
    
}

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


    void Update()
    {
        ballPosHor = Input.GetAxis("Horizontal");
        ballPosVer = Input.GetAxis("Vertical");

        // Dividing by Time.deltaTime makes the force larger as frames get shorter, so push
        // strength depends on frame rate.
        balRig.AddForce((transform.right * ballPosHor + transform.forward * ballPosVer)*spBall/Time.deltaTime);

    }

    /// <summary>
    /// These values are replaced by the axes on the next Update, so a button press lasts at most
    /// one frame.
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

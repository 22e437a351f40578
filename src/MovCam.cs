/*
 * Moves a camera rig from the keyboard while keys are held: W goes forward, S or X back, and A and
 * D move along the rig's local up axis. Movement is scaled by moveCamSpeed and Time.deltaTime, so
 * it runs in units per second. V reloads scene 0, and VQuit exits only if T is held when it is
 * called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MovCam : MonoBehaviour
{
    public GameObject camSet;
    public Canvas menuLocAll;
    public float moveCamSpeed = 1f;
    void Start()
    {
    }

    void Update()
    {
        if(Input.GetKey(KeyCode.W))
        {
            camSet.transform.Translate(Vector3.forward * moveCamSpeed * Time.deltaTime);
        }
        if(Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.X))
        {
            camSet.transform.Translate(-Vector3.forward * moveCamSpeed * Time.deltaTime);
        }
        if(Input.GetKey(KeyCode.A))
        {
            // A and D move up and down rather than sideways.
            camSet.transform.Translate(Vector3.up * moveCamSpeed * Time.deltaTime);
        }
        if(Input.GetKey(KeyCode.D))
        {
            camSet.transform.Translate(-Vector3.up * moveCamSpeed * Time.deltaTime);
        }
        if(Input.GetKey(KeyCode.V))
        {
            SceneManager.LoadScene(0);    
        }    
        
    }
    public void VQuit()
    {
        if (Input.GetKey(KeyCode.T))
        {
            Application.Quit();
        }
    }
    
}

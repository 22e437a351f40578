/*
 * Plays the collision sound when this body lands hard enough, ignoring contacts with objects whose
 * names begin with "Drop".
 */
using UnityEngine;

public class HG_CheckCollisionForSound : MonoBehaviour
{
    Rigidbody2D rb;
    public float minVelocity = -1f;

    private void Start()
    {
        // Looks on this object first and then up the parent chain, so the script can sit on a
        // child collider of the moving body.
        rb = GetComponent<Rigidbody2D>();
        if (rb == null)
            rb = GetComponentInParent<Rigidbody2D>();

        if(rb == null)
        { 
            Debug.LogError("rb == null");
            // Only this component is removed; the game object stays.
            Destroy(this);
        }
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        // Velocity is negative when falling, so with minVelocity -1 a body moving down at 1.5
        // plays the sound and one moving down at 0.5 stays silent.
        if (coll.gameObject.name.Substring(0, 4) != "Drop")
            if (rb.velocity.y <= minVelocity)
            {
                HG_Controller.Instance.PlaySoundCollision();
            }
    } 
}

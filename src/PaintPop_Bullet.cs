using UnityEngine;

/// <summary>
/// A shot of paint: it flies forward from the bullet point and is hidden, ready to be shot again,
/// after its life time.
/// </summary>
public class PaintPop_Bullet : MonoBehaviour {
    public PaintPop_Controller_Mode type;
    public MeshRenderer mr;

    [Header("Fly")]
    public float speed = 15f;
    public float lifeTime = 0.2f;
    private float timer;

    public void Shoot() {
        timer = lifeTime;
        gameObject.SetActive(true);
    }

    private void Update() {
        transform.localPosition += Vector3.forward * speed * Time.deltaTime;

        timer -= Time.deltaTime;
        if (timer <= 0) {
            gameObject.SetActive(false);
        }
    }
}

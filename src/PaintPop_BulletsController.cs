using UnityEngine;

/// <summary>
/// The pool of bullets: hidden bullets are shot again, and a new one is made only when every
/// bullet is flying.
/// </summary>
public class PaintPop_BulletsController : MonoBehaviour {
    public static PaintPop_BulletsController Instance;

    public GameObject bulletPrefab;
    public System.Collections.Generic.List<PaintPop_Bullet> bullets = new System.Collections.Generic.List<PaintPop_Bullet>();

    private void Awake() {
        Instance = this;
    }

    public PaintPop_Bullet GetBullet() {
        for (int i = 0; i < bullets.Count; i++) {
            if (!bullets[i].gameObject.activeSelf) {
                return bullets[i];
            }
        }

        PaintPop_Bullet bullet = Instantiate(bulletPrefab, transform).GetComponent<PaintPop_Bullet>();
        bullets.Add(bullet);
        return bullet;
    }
}

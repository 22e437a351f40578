/*
 * Hit decal: on Start it takes a random sprite, optionally spins around the vertical axis and
 * schedules its own destruction after timeDestroy seconds; ChangeColor tints the sprite.
 */
using UnityEngine;

public class Blot : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public Sprite[] blotSprites;
    public bool isRandomRotate = true;
    public float timeDestroy = 10;

    private void Start()
    {
        spriteRenderer.sprite = blotSprites[Random.Range(0, blotSprites.Length)];

        if (isRandomRotate)
        {
            transform.Rotate(Vector3.up, Random.Range(0f, 360f));
        }

        Destroy(gameObject, timeDestroy);
    }

    public void ChangeColor(Color _clr)
    {
        spriteRenderer.color = _clr;
    }
}

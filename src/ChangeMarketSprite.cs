/*
 * Shows the second sprite of the array when the object wakes, so sprites needs at least two
 * entries.
 */
using UnityEngine;

public class ChangeMarketSprite : MonoBehaviour {

	public Sprite[] sprites;
	public SpriteRenderer spriteRend;

	void Awake () {
		spriteRend.sprite = sprites [1];
	}
}

/*
 * Scrolls the main texture: each frame its offset is set to elapsed time times uvSpeedX and
 * uvSpeedY, giving (5, 5) after 10 seconds at 0.5.
 */
using UnityEngine;

public class animatedTex : MonoBehaviour {

	private animatedTex csAnimTex;
	public float uvSpeedX = 0.5f;
	public float uvSpeedY = 0.5f;

	void Start () {
		csAnimTex = GetComponent<animatedTex>();
	}
	
	// Update is called once per frame
	void Update () {
		float newUVAnimationX = Time.time * uvSpeedX;
		float newUVAnimationY = Time.time * uvSpeedY;
		GetComponent<Renderer> ().material.mainTextureOffset = new Vector2(newUVAnimationX, newUVAnimationY);
	}
}

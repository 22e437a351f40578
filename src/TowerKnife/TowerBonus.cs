/*
 * Handles a bonus pickup on the tower. DestroyBonus removes its collider and rigidbody and hides
 * its mesh at once. It then either destroys the object or runs PlayEffect, which shows the hit
 * effect for its duration, detaches and plays the destroy effect, and removes everything once that
 * finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
namespace TowerKnife
{
	public class TowerBonus : MonoBehaviour
	{
		public TowerBonusType type;
		public ParticleSystem hitEffect;
		public ParticleSystem destroyEffect;


		Collider collider;
		Rigidbody rBody;
		MeshRenderer mRenderer;
		public bool useEffect = true;

		void Awake()
		{
			mRenderer = GetComponent<MeshRenderer>();
			collider = GetComponent<Collider>();
			rBody = GetComponent<Rigidbody>();
		}


		public void DestroyBonus()
		{
			Destroy(collider);
			Destroy(rBody);
			mRenderer.enabled = false;
			if (useEffect)
			{
				StartCoroutine(PlayEffect());
			}
			else
			{
				Destroy(gameObject);
			}
		}

		IEnumerator PlayEffect()
		{
			hitEffect.gameObject.SetActive(true);
			yield return new WaitForSeconds(hitEffect.duration);
			// The destroy effect is detached here so it stays in the world independently of the
			// bonus object.
			destroyEffect.transform.parent = null;
			destroyEffect.gameObject.SetActive(true);
			yield return new WaitForSeconds(destroyEffect.duration);
			hitEffect.gameObject.SetActive(false);
			Destroy(destroyEffect.gameObject);
			Destroy(gameObject);
		}
	}
}

/*
 * Controls one ring of the knife tower. InitPart stores the ring's index, target position, boss
 * flag and speed. SetSettings then applies its hit count, size and knife obstacles, and picks a
 * material. Update slides the ring toward bufVector while isMoving is set. When CheckAlive finds
 * no lives left, it raises CrashPart, which OnEnable wires to Crash; Crash removes the ring from
 * the tower's list, blows its pieces apart and destroys it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
namespace TowerKnife
{
	public class TowerPart : MonoBehaviour
	{
		#region PublicVariables
		[Header("Tower Part Settings")]
		public bool isBoss;
		public int bossType;
		[Range(3, 8)]
		public int lifeCount;
		[Range(0, 10)]
		public int spawnedKnifesCount;
		public Material[] towerNormalSkins;
		public Material[] towerBossSkins;
		public Material[] towerCakeSkins;
		public float bonusChancePercent = 10f;
		[Header("Workflow Settings")]
		public int index;
		public Vector3 bufVector;
		public bool isMoving;
		public float speed;
		public GameObject[] parts;
		public BlowSettings blowSettings;
		public TowerRotator towerRotator;
		#endregion

		#region InnerVariable
		GameObject knifePrefab;
		TowerPartSettings currentSettings;
		Material currentMaterial;
		Vector3 tmpScale;
		GameObject tmpObstacle;
		public LayerMask layerMask;
		Collider[] hitColliders;
		#endregion


		/// <summary>
		/// Holds the knives spawned as obstacles on this ring; bonuses are never added here, so
		/// ReduceObstaclesByHalf never removes them.
		/// </summary>
		List<GameObject> obstacles = new List<GameObject>();

		void OnEnable()
		{
			CrashPart += Crash;
		}

		void Start()
		{
			towerRotator = GetComponent<TowerRotator>();
		}

		#region InitedFunctions
		/// <summary>
		/// Inits toyh part.
		/// </summary>
		/// <param name="newIndex">New index.</param>
		/// <param name="isBoss">If set to <c>true</c> is boss.</param>
		/// <param name="bossType">Boss type.</param>
		/// <param name="_speed">Speed.</param>
		/// <param name="position">Position.</param>
		/// <param name="_isMoving">If set to <c>true</c> _is moving.</param>
		public void InitPart(int newIndex, bool isBoss, int bossType, float _speed, Vector3 position = new Vector3(), bool _isMoving = false)
		{
			this.isBoss = isBoss;
			this.bossType = bossType;
			this.index = newIndex;
			this.bufVector = position;
			this.isMoving = _isMoving;
			speed = _speed;
		}

		/// <summary>
		/// The order matters: ScalePart must run before UpdateObstacles, because the obstacle
		/// circle's radius is read from the new localScale.x.
		/// </summary>
		public void SetSettings(TowerPartSettings settings)
		{
			currentSettings = settings;


			lifeCount = currentSettings.GetHitsCount;
			spawnedKnifesCount = currentSettings.GetObstaclesCount;

			ScalePart(currentSettings.GetSizeOffset);

			UpdateObstacles(spawnedKnifesCount);
			ApplySkin();
		}
		#endregion


		#region ApplySkin
		/// <summary>
		/// Applies the skin.
		/// </summary>
		public void ApplySkin()
		{
			// The array chosen by tower type must be non-empty; for a tower type other than Basic
			// or Cake, the previous material is reapplied.
			if (Tower.Instance.towerType == TowerType.Basic)
			{
				if (isBoss)
				{
					currentMaterial = towerBossSkins[UnityEngine.Random.Range(0, towerBossSkins.Length)];
				}
				else
				{
					currentMaterial = towerNormalSkins[UnityEngine.Random.Range(0, towerNormalSkins.Length)];

				}
			}
			else if (Tower.Instance.towerType == TowerType.Cake)
			{
				currentMaterial = towerCakeSkins[UnityEngine.Random.Range(0, towerCakeSkins.Length)];
			}
			
			foreach (GameObject part in parts)
			{
				part.GetComponent<Renderer>().material = currentMaterial;
			}
		}
		#endregion

		#region ChangeSize

		/// <summary>
		/// Scales the part.
		/// </summary>
		/// <param name="size">Size.</param>
		private void ScalePart(float size)
		{
			// Grows x and z by the same amount and leaves y unchanged: a scale of 1 plus 0.2
			// becomes 1.2, which puts the knife circle at 1.2 * 2 + 0.5 = 2.9.
			tmpScale = transform.localScale;
			tmpScale.x += size;
			tmpScale.z += size;
			transform.localScale = tmpScale;
		}
		#endregion

		#region ObstacleFunctions
		/// <summary>
		/// Updates the obstacles.
		/// </summary>
		/// <param name="itemsCount">Items count.</param>
		private void UpdateObstacles(int itemsCount)
		{
			// Each knife gets its own random angle on a circle of radius localScale.x * 2 + 0.5.
			// It is turned to face the ring's center with its forward axis, then parented and
			// registered before SetAsObstacle runs.
			var center = transform.position;
			knifePrefab = KnifeThrower.Instance.knifePrefab;
			for (int i = 0; i < itemsCount; i++)
			{
				var spawnPos = RandomCircle(center, transform.localScale.x * 2f + 0.5f);
				Quaternion rotation = Quaternion.FromToRotation(Vector3.forward, center - spawnPos);

				tmpObstacle = Instantiate(knifePrefab, spawnPos, rotation);
				tmpObstacle.transform.parent = transform;
				AddObstacle(tmpObstacle);
				tmpObstacle.GetComponent<Knife>().SetAsObstacle();
			}
		}

		public void AddObstacle(GameObject newObstacle)
		{
			obstacles.Add(newObstacle);
		}


		/// <summary>
		/// Removes Count / 2 knives by integer division, each picked at random from the shrinking
		/// list: 5 knives lose 2 and keep 3, while a ring with 0 or 1 knife is left untouched.
		/// </summary>
		public void ReduceObstaclesByHalf()
		{
			if (obstacles.Count > 1)
			{
				int index;
				int removeCount = obstacles.Count / 2;
				for (int i = 0; i < removeCount; i++)
				{
					index = UnityEngine.Random.Range(0, obstacles.Count);
					Destroy(obstacles[index]);
					obstacles.RemoveAt(index);
				}
			}
		}
		#endregion

		#region SpawningBonus

		public void SpawnBonus(GameObject bonusPrefab)
		{
			var center = transform.position;
	
			var spawnPos = RandomCircle(center, transform.localScale.x * 2f + 0.1f);
			spawnPos = CheckNearObjects(spawnPos);

			Quaternion rotation = Quaternion.FromToRotation(Vector3.forward, center - spawnPos);

			tmpObstacle = Instantiate(bonusPrefab, spawnPos, rotation);
			tmpObstacle.transform.parent = transform;
		}

		/// <summary>
		/// Tests a 0.15 radius first, then tries up to 10 new rim points with a 0.25 radius. If all
		/// of them overlap something in layerMask, the last point tried is returned anyway.
		/// </summary>
		Vector3 CheckNearObjects(Vector3 pos)
		{
			int iterations = 10;

			hitColliders = Physics.OverlapSphere(pos, 0.15f, layerMask);
			if (hitColliders.Length > 0)
			{
				for (int i = 0; i < iterations; i++)
				{
					pos = RandomCircle(transform.position, transform.localScale.x * 2f + 0.1f);
					hitColliders = Physics.OverlapSphere(pos, 0.25f, layerMask);
					if (hitColliders.Length == 0)
					{
						return pos;
					}
				}
			} 
			return pos;
		}
		#endregion

		#region CircleUtilities

		/// <summary>
		/// Angle 0 lands at center.z + radius, because sine drives x and cosine drives z; y stays
		/// at the center's height.
		/// </summary>
		Vector3 RandomCircle(Vector3 center, float radius)
		{
			float ang = UnityEngine.Random.value * 360;
			Vector3 pos;
			pos.x = center.x + radius * Mathf.Sin(ang * Mathf.Deg2Rad);
			pos.y = center.y;
			pos.z = center.z + radius * Mathf.Cos(ang * Mathf.Deg2Rad);
			return pos;
		}

		Vector3 Circle(Vector3 center, float angle, float radius)
		{
			float ang = angle;
			Vector3 pos;
			pos.x = center.x - radius * Mathf.Sin(ang * Mathf.Deg2Rad);
			pos.y = center.y;
			pos.z = center.z - radius * Mathf.Cos(ang * Mathf.Deg2Rad);
			return pos;
		}
		/// <summary>
		/// Updates the new obstacle position.
		/// </summary>
		/// <param name="newObstacle">New obstacle.</param>
		public void UpdateNewObstaclePosition(Transform newObstacle)
		{
			var center = transform.position;
			var spawnPos = Circle(center, 0, transform.localScale.x * 2f + 0.5f);
			Quaternion rotation = Quaternion.FromToRotation(Vector3.forward, center - spawnPos);
			newObstacle.position = spawnPos;
			newObstacle.rotation = rotation;
		}

		public static float CalculateAngle(Vector3 from, Vector3 to)
		{
			return Quaternion.FromToRotation(Vector3.up, to - from).eulerAngles.z;
		}
		#endregion



		#region EventInnerFunctions
		public delegate void CrashEvent();
		public event CrashEvent CrashPart;

		public void CheckAlive()
		{
			if (lifeCount <= 0)
			{				
				if (CrashPart != null)
					CrashPart();
			}
		}

		/// <summary>
		/// The ring is unparented before it is taken out of the tower's list. Blow still reads
		/// transform.position, which remains valid because Destroy takes effect only after the
		/// current frame.
		/// </summary>
		void Crash()
		{
			if (AchieveManager.Instance != null)
			{
				AchieveManager.Instance.AddLevel(AchieveManager.TypeAchive.KH_DestroyWood, 1);
			}
			SoundManager.Instance.PlayRingBrake();
			transform.parent = null;
			Tower.Instance.towerProperties.towerParts.Remove(this);
			Blow();
			Destroy(gameObject);
		}
		#endregion


		/// <summary>
		/// Unity's Vector3 equality is approximate, so isMoving clears once the ring is within a
		/// tiny distance of bufVector. MoveTowards advances at most speed units per frame.
		/// </summary>
		public void Update()
		{
			if (transform.position == bufVector)
			{
				isMoving = false;
			}
			if (isMoving)
			{
				transform.position = Vector3.MoveTowards(transform.position, bufVector, speed);
			}
		}

		/// <summary>
		/// Each piece needs a MeshCollider and each of its direct children a BoxCollider, because
		/// both are disabled without checks. Pieces are unparented, pushed outward from the ring's
		/// center scaled by throwSpeed, spun by a random torque scaled by rotationSpeed, and
		/// destroyed after 5 seconds.
		/// </summary>
		void Blow()
		{
			Rigidbody currentRigidbody;
			Collider collider;
			for (int i = 0; i < parts.Length; i++)
			{
				currentRigidbody = parts[i].AddComponent<Rigidbody>();
				parts[i].transform.parent = null;
				collider = parts[i].GetComponent<MeshCollider>();
				collider.enabled = false;
				for (int j = 0; j < parts[i].transform.childCount; j++)
				{
					collider = parts[i].transform.GetChild(j).GetComponent<BoxCollider>();
					collider.enabled = false;
				}
				Destroy(parts[i], 5f);
				currentRigidbody.AddForce((parts[i].transform.position - transform.position) * blowSettings.throwSpeed);
				currentRigidbody.AddTorque(new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f)) * blowSettings.rotationSpeed);

			}
		}

		/// <summary>
		/// Scans towerParts for as many entries as the parent has children, and counts the match
		/// from the end: 5 children and a match at entry 1 give 3; no match gives -1.
		/// </summary>
		int FindIndex(GameObject child, GameObject parent)
		{
			for (int i = 0;i < parent.transform.childCount;i++)
			{
				if (Tower.Instance.towerProperties.towerParts[i].gameObject == child)
				{
					return parent.transform.childCount - 1 - i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Updates the properties.
		/// </summary>
		public void UpdateProperties()
		{	
			// The target height is the tower's y plus the index times spawnHeightInterval, for
			// example 0 + 3 * 0.5 = 1.5; the ring only travels there while isMoving is true.
			bufVector.y = Tower.Instance.gameObject.transform.position.y + this.FindIndex(base.gameObject, base.transform.parent.gameObject) * Tower.Instance.towerProperties.spawnHeightInterval;
		}
	}
	#region Classes
	[Serializable]
	public class BlowSettings
	{
		public float throwSpeed;
		public float rotationSpeed;
	}
	#endregion
}

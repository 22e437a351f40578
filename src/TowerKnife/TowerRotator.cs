/*
 * Spins the object around rotationVector at a speed that periodically eases down, flips direction
 * and eases back up. StartChange re-invokes itself every changeTime seconds to request a flip.
 * While rotate is set, Update starts that transition and lets ChangeSide drive currentRotateSpeed,
 * first along curveDown and then along curveUp.
 */
using System;
using UnityEngine;

namespace TowerKnife
{
	public class TowerRotator : MonoBehaviour
	{
		public bool custom;
		public RotateSettings rotateSettings;
		public Bools bools;

		/// <summary>
		/// SetSettings indexes this array by rotateSpeed - 1, so rotateSpeed must truncate to 1, 2
		/// or 3; a speed of 2 picks 35.
		/// </summary>
		public float[] multipliers = { 60f, 35f, 27f };

		#region Update Inner Variables
		float bufTime;
		public Vector3 rotationVector = new Vector3(0f, 1f, 0f);
		public bool rotate;
		float totalRotationSpeed;
		#endregion

		void Start()
		{
			StartChange();	
		}

		void Update()
		{
			if (rotate)
			{
				if (bools.changeSide)
				{
					bufTime = Time.time;
					bools.changeSide = false;
					bools.smoothFlag = true;
					bools.isChanging = true;
				}
				if (bools.isChanging)
				{
					ChangeSide();
				}

				// The result is in degrees per second: side 1, current 1, speed 2, multiplier 35
				// and slowdown 0.5 give 1 * 1 * 2 * 35 * 0.5 = 35.
				totalRotationSpeed = rotateSettings.rotateSide * rotateSettings.currentRotateSpeed * rotateSettings.rotateSpeed * rotateSettings.speedMultiplier * (1f - rotateSettings.slowdownFactor);
				transform.Rotate(rotationVector, totalRotationSpeed * Time.deltaTime);
			}
		}

		/// <summary>
		/// Invoke keeps scheduling even while rotate is false, and the raised flag then waits until
		/// Update runs with rotate set. In custom mode the next interval is drawn from
		/// ChangeTimeRange.
		/// </summary>
		public void StartChange()
		{
			bools.changeSide = true;
			if (custom)
			{
				rotateSettings.changeTime = UnityEngine.Random.Range(rotateSettings.ChangeTimeRange.min, rotateSettings.ChangeTimeRange.max);
			}
			Invoke("StartChange", rotateSettings.changeTime);
		}

		public void ChangeSide()
		{
		
			// Phase one ends when curveDown falls to 0.01 or less: the side flips, the clock
			// restarts, and custom mode draws a new speed from SpeedRange. Phase two ends when
			// curveUp reaches 0.99.
			if (bools.smoothFlag && rotateSettings.curveDown.Evaluate(Time.time - bufTime) <= 0.01f)
			{
				bools.smoothFlag = false;
				bufTime = Time.time;
				if (custom)
				{
					rotateSettings.rotateSpeed = UnityEngine.Random.Range(rotateSettings.SpeedRange.min, rotateSettings.SpeedRange.max);
				}
				switch (rotateSettings.rotateSide)
				{
					case 1:
						rotateSettings.rotateSide = -1;
						break;
					case -1:
						rotateSettings.rotateSide = 1;
						break;
				}
				
			}
			if (!bools.smoothFlag && rotateSettings.curveUp.Evaluate(Time.time - bufTime) >= 0.99f)
			{
				bools.isChanging = false;
			}
			if (bools.smoothFlag)
			{
				rotateSettings.currentRotateSpeed = rotateSettings.curveDown.Evaluate(Time.time - bufTime);
				
			}
			else
			{
				rotateSettings.currentRotateSpeed = rotateSettings.curveUp.Evaluate(Time.time - bufTime);
			}

		}

		public void SetSettings(RotationSettings settings)
		{
			rotateSettings.rotateSide = settings.RotateDirection;
			rotateSettings.rotateSpeed = settings.GetRotationSpeed;
			// A higher speed shortens the interval between flips, for example 6 / 2 = 3 seconds.
			rotateSettings.changeTime = settings.changeTickSeconds / rotateSettings.rotateSpeed;
			rotateSettings.changeSpeedChance = settings.speedChangeChance;
			rotateSettings.changeDirectionChance = settings.directionChangeChance;
			rotateSettings.speedMultiplier = multipliers[(int)(rotateSettings.rotateSpeed-1)];
		}

		public void EnableRotate()
		{
			rotate = true;
		}
		public void DisableRotate()
		{
			rotate = false;
		}

		public void SetSlowdownFactor(float factorValue)
		{
			rotateSettings.slowdownFactor = factorValue;
		}
	}

	#region Classes

	[Serializable]
	public class Bools
	{
		public bool changeSide;
		public bool smoothFlag;
		public bool isChanging;
	}

	[Serializable]
	public class RotateSettings
	{
		public AnimationCurve curveUp;
		public AnimationCurve curveDown;
		public RangeBetweenTwoValues ChangeTimeRange;
		public RangeBetweenTwoValues SpeedRange;
		public float slowdownFactor;
		public float rotateSpeed;
		public float changeTime;
		public float changeSpeedChance;
		public float changeDirectionChance;
		public float speedMultiplier = 1f;
		public float currentRotateSpeed = 1f;
		public int rotateSide = 1;
	}
	#endregion
}

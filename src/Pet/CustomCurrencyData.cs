/*
 * Stores the crystal balance. It saves the count to PlayerPrefs on every change and raises the
 * static change event that labels listen to. Awake sets the singleton, adds a 2D AudioSource and
 * loads the saved balance, granting the start value once. The change event, achievements and the
 * sound run only once the start-value flag key exists, so the initial grant raises none of them.
 */
using UnityEngine;

namespace Pet
{
	public class CustomCurrencyData : MonoBehaviour 
	{
		public static CustomCurrencyData Instance;

		public delegate void CustomCurrencyChangeEvent(int value, bool isAddAchievement = true);

		public static event CustomCurrencyChangeEvent OnCustomCurrencyChange;

		[Header("Main Settings")]
		public bool dntDestroyOnLoad;
		public bool useStartValue;
		public int startValue;

		[Header("Audio Settings")]
		public AudioClip getCCSound;
		private AudioSource aSource;

		[Header("Runtime Values")]
		public int currentValue;
		private string currentValuePrefKey = "CustomCurrencyValue";
		private string startValueEarnPrefKey = "StartValueEarn";

		public int videoRewardAmount = 100;

		void Awake()
		{
			InitAwake ();
		}

		void InitAwake()
		{
			if (Application.isPlaying)
			{
				if (dntDestroyOnLoad)
				{
					// When the object persists, a second copy loaded later with a scene destroys
					// itself and the first copy stays the Instance. Destroy is deferred, so the
					// copy still runs the lines below this frame.
					DontDestroyOnLoad (gameObject);

					if (Instance != null)
					{
						Destroy (gameObject);

					} else
					{
						Instance = this;
					}

				} else
				{
					Instance = this;
				}
			}

			InitAudioSource ();

			LoadCurrency ();
		}

		public void AddCustomCurrency(int value, bool isAddAchievement = true)
		{
			currentValue += value;

			SaveCurrency ();

			// LoadCurrency sets this key only after its start grant, which keeps that first grant
			// silent.
			if (PlayerPrefs.HasKey(startValueEarnPrefKey))
			{
				if (OnCustomCurrencyChange != null)
				{
					OnCustomCurrencyChange.Invoke (currentValue, isAddAchievement);
				}

				// Only positive amounts count toward achievements; deductions and calls with false
				// skip them.
				if (isAddAchievement && value > 0 && AchieveManager.Instance != null) {
					AchieveManager.Instance.AddLevel (AchieveManager.TypeAchive.CollectCrystal, value);
					AchieveManager.Instance.AddLevel (AchieveManager.TypeAchive.Daily_CollectCrystal, value);
				}

				PlaySound(getCCSound);
			}
		}

        public void AddCustomCurrency_ButAnotherSound(AudioClip _clip, int value, bool isAddAchievement = true)
        {
            AudioClip oldClip = getCCSound;
            getCCSound = _clip;

            // The substitute clip is the one played inside this call; the original clip is put
            // back afterwards.
            AddCustomCurrency(value, isAddAchievement);

            getCCSound = oldClip;
        }

        void SaveCurrency()
		{
			PlayerPrefs.SetInt (currentValuePrefKey, currentValue);
            PlayerPrefs.Save();
        }

		void LoadCurrency()
		{
			currentValue = PlayerPrefs.GetInt (currentValuePrefKey, 0);

			// The flag key records that the start value was granted, so later loads skip the
			// grant.
			if (useStartValue && !PlayerPrefs.HasKey (startValueEarnPrefKey))
			{
				AddCustomCurrency(startValue, true);

				PlayerPrefs.SetInt (startValueEarnPrefKey, 1);
			}
		}

		public void GetVideoReward()
		{
			AddCustomCurrency (videoRewardAmount);
		}

		void InitAudioSource()
		{
			aSource = this.gameObject.AddComponent<AudioSource>();
			// A spatialBlend of 0 makes the sound fully 2D, so it plays at the same volume
			// wherever the object is.
			aSource.spatialBlend = 0f;
		}

		public void PlaySound(AudioClip clip)
		{
			aSource.PlayOneShot(clip);
		}
	}
} // Pet Namespace

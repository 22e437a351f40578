using System.Collections.Generic;
using UnityEngine;

namespace TowerKnife
{
    public class GameSettings : MonoBehaviour
    {
        public static GameSettings Instance;

        [Header("Level UI")]
        public UILabel curLevelUI;
        public UILabel nextLevelUI;

        public int playerKnife;
        public int currentLevel;
        public bool dntDestroyOnLoad = true;

        [Header("Knives")]
        public List<Knife> knives = new List<Knife>();

        void Awake()
        {
            InitAwake();
        }

        /// <summary>
        /// With dntDestroyOnLoad, the first instance survives scene loads and later copies are
        /// destroyed. Without it, each new instance takes over Instance.
        /// </summary>
        void InitAwake()
        {
            if (dntDestroyOnLoad)
            {
                DontDestroyOnLoad(gameObject);
                if (Instance != null)
                    Destroy(gameObject);
                else
                    Instance = this;
            }
            else
                Instance = this;

            LoadCurrentLevel();
            LoadPlayerKnife();
        }

        /// <summary>
        /// Missing data loads level 0.
        /// </summary>
        public void LoadCurrentLevel()
        {
            //Loading the state data, and convert the string representing the level to an int, return to 0 if no data
            currentLevel = PlayerPrefs.GetInt(PlayerPrefsKeys.TH_CurrentPlayerLevel.ToString(), 0);

            //We update the level UI by the value we've got from save data.
            UpdateLevelUI();
        }

        public void SaveCurrentLevel(int value)
        {
            currentLevel = value;
            //Set the value to the save data system
            PlayerPrefs.SetInt(PlayerPrefsKeys.TH_CurrentPlayerLevel.ToString(), value);
            //Update the UI by the new value
            UpdateLevelUI();
        }

        public void LoadPlayerKnife()
        {
            //Loading the state data, and convert the string representing the level to an int, return to 0 if no data
            playerKnife = PlayerPrefs.GetInt(PlayerPrefsKeys.TH_CurrentPlayerKnife.ToString(), 0);
        }

        public void SavePlayerKnife(int value)
        {
            playerKnife = value;
            //Set the value to the save data system
            PlayerPrefs.SetInt(PlayerPrefsKeys.TH_CurrentPlayerKnife.ToString(), value);
            UpdateKnives();
        }

        //Level UI updating
        public void UpdateLevelUI()
        {
            // The stored level is zero-based and the labels are one-based, so level 0 shows 1 and
            // 2.
            curLevelUI.text = (currentLevel + 1).ToString();
            nextLevelUI.text = (currentLevel + 2).ToString();
        }

        /// <summary>
        /// Knives register here so a skin change reaches them. Destroyed ones are dropped on each add.
        /// </summary>
        public void AddKnive(Knife _knife)
        {
            knives.RemoveAll(k => k == null);
            knives.Add(_knife);
        }

        public void UpdateKnives()
        {
            foreach (Knife item in knives)
            {
                // Knives destroyed since the last add are still listed and compare equal to null.
                if (item != null)
                {
                    item.SetKnife(playerKnife);
                }
            }
        }
    }
}

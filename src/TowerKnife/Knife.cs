/*
 * Moves a thrown knife and settles what happens when it lands. Start registers the knife with
 * GameSettings so skin changes reach it, shows the chosen skin and pushes it forward. Hitting a
 * Tower-tagged collider sticks the knife into its TowerPart, costs the part a life, turns the
 * knife into a fixed obstacle and collects nearby bonuses. Hitting anything else bounces the knife
 * away and reports a failure to GameController.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TowerKnife
{
    public class Knife : MonoBehaviour
    {
        public float throwForce = 5000;
        public float raycastDistance = 1.2f;
        public List<GameObject> knivesList = new List<GameObject>();
        public bool canMove = true;

        [HideInInspector]
        public LayerMask layerMask;
        public LayerMask bonusLayerMask;

        [HideInInspector]
        public float speed, bounceSpeed;

        private Vector3 moveVector = Vector3.forward;
        private RaycastHit hit;
        private int currentSkinIndex;

        private Rigidbody rBody;
        private GameController gc;
        private TowerPart towerScript;

        private Collider[] hitColliders;

        void Awake()
        {
            rBody = GetComponent<Rigidbody>();
        }

        private void Start()
        {
            gc = GameController.Instance;
            GameSettings.Instance.AddKnive(this);

            SetKnife(GameSettings.Instance.playerKnife);

            if(canMove == true)
            {
                rBody.AddForce(Vector3.forward * throwForce);
            }
        }

        public void SetKnife(int index)
        {
            // Hides the skin shown so far before showing the new one; index must be within
            // knivesList.
            knivesList[currentSkinIndex].SetActive(false);
            currentSkinIndex = index;
            knivesList[currentSkinIndex].SetActive(true);
        }

        void TowerHit(Transform hittedTarget)
        {
            SoundManager.Instance.PlayTowerHit();
            towerScript = hittedTarget.GetComponentInParent<TowerPart>();
            // The position is recorded before the knife is added as an obstacle. The knife is then
            // parented to the part so it moves with it.
            towerScript.UpdateNewObstaclePosition(transform);

            towerScript.AddObstacle(gameObject);
            towerScript.lifeCount -= 1;
            towerScript.CheckAlive();
            transform.parent = towerScript.transform;
            // Removing the Rigidbody and this script stops further collisions. Unity destroys them
            // at the end of the frame, so CheckBonusesInRange below still runs.
            DeactivateKnife();

            CheckBonusesInRange();
        }

        void CheckBonusesInRange()
        {
            // Collects every collider on bonusLayerMask within raycastDistance of the landing
            // point; each must carry a TowerBonus.
            hitColliders = Physics.OverlapSphere(transform.position, raycastDistance, bonusLayerMask);
            if (hitColliders.Length > 0 && gc != null)
            {
                for (int i = 0; i < hitColliders.Length; i++)
                {
                    hitColliders[i].transform.GetComponent<TowerBonus>().DestroyBonus();
                    gc.BonusHit(hitColliders[i].transform.GetComponent<TowerBonus>());
                }
            }
        }

        public void OtherHit(string tag)
        {
            if (tag == "Knife")
            {
                SoundManager.Instance.PlayKnifeHit();
            }
            else if (tag == "Wall")
            {
                SoundManager.Instance.PlayWallHit();
            }
            // Any tag bounces the knife away, but only Knife and Wall play a sound.
            DestroyKnife();
        }

        void OnCollisionEnter(Collision col)
        {
            if (col.transform.CompareTag("Tower"))
            {
                towerScript = col.transform.GetComponentInParent<TowerPart>();
                TowerHit(col.transform);
            }
            else
            {
                
                OtherHit(col.gameObject.tag);
                
                if (gc != null)
                {
                    // Reported to GameController, which ends the round or spends a shield.
                    gc.KnifeFail();
                }
            }
        }

        public void SetAsObstacle()
        {
            SetKnife(GameSettings.Instance.playerKnife);
            DeactivateKnife();
        }

        void DeactivateKnife()
        {
            canMove = false;
            rBody.isKinematic = true;
            Destroy(rBody);
            Destroy(this);
        }

        public void DestroyKnife()
        {
            MyDebug.Log("DestroyKnife");
            canMove = false;
            transform.parent = null;

            // Needs the Rigidbody, so this works only before DeactivateKnife. The knife flies back
            // along -z, upward and randomly sideways at bounceSpeed, spins, and is removed after
            // five seconds.
            gameObject.GetComponent<Rigidbody>().velocity = new Vector3(Random.Range(-1f, 1f), Random.Range(0.6f, 1f), -1) * bounceSpeed;
            gameObject.GetComponent<Rigidbody>().AddTorque(new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)) * bounceSpeed);

            Destroy(gameObject, 5f);
        }
    }
}

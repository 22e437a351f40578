/*
 * Drives the bouncing ball. Each collision after the game starts cancels its velocity and pushes
 * it up, while Update measures how far it has fallen since the last bounce. Past
 * flyDistanceStartRed the ball turns immortal, tints along grad toward red and grows its fly
 * particles, reaching full red at flyDistanceEndRed. Hitting a helix part leaves a blot and can
 * decide the outcome: a deadly part ends the game unless the ball is immortal, the last block
 * wins, and an immortal hit throws the block. FixedUpdate caps speed and clears the once-per-step
 * collision flag.
 */
using UnityEngine;

public class HelixBall : MonoBehaviour
{
    public static HelixBall Instance;

    public float forceUp;
    public Rigidbody rb;

    /// <summary>
    /// Set on the first handled collision and cleared in each FixedUpdate, so touching several
    /// parts in one physics step gives a single bounce.
    /// </summary>
    bool isWasCollideInThisFrame;

    public float oldY;
    public float flyDistance;
    public float flyDistanceStartRed;
    public float flyDistanceEndRed;

    [Header("Models")]
    public GameObject currentModel;
    public GameObject[] models;
    public MeshRenderer mr;

    [Header("Color")]
    public Color basicColor;
    Color curColor;
    public Gradient grad;

    [Header("Imorrtal")]
    public bool isImmortal;

    [Header("Effect")]
    public ParticleSystem particleHit;
    ParticleSystem.MainModule _main_particleHit;
    public TweenScale tweenScale;
    public GameObject blotPrefab;

    [Header("Particle Fly")]
    public ParticleSystem particleFly;
    ParticleSystem.MainModule _main_particleFly;
    public float pf_startSize;
    public float pf_endSize;

    HelixGame helixGame;

    float redProgress;

    [Header("Hit Vibrate")]
    public bool isNeedVibrateOnHit;
    public long timeVibrateMS;
    public long immortalTimeVibrateMS;

    Vector3 startPosition;

    [Header("Max Velocity")]
    public float maxVelocityMagnitude;
    /// <summary>
    /// Recomputed in Start from maxVelocityMagnitude, so an inspector value here is overwritten.
    /// </summary>
    public float maxVelocitySQRMagnitude;

    [Header("Sound")]
    public AudioSource soundHit;

    [Header("Torque")]
    public float torqueMultiplier;

    private void Awake()
    {
        Instance = this;
    }

    public void SetModel(int _index)
    {
        if(currentModel != null)
        {
            currentModel.SetActive(false);
        }
        currentModel = models[_index];
        currentModel.SetActive(true);
        // A model without a MeshRenderer leaves the previous renderer as the one ChangeColor
        // tints.
        if (currentModel.GetComponent<MeshRenderer>() != null)
        {
            mr = currentModel.GetComponent<MeshRenderer>();
        }

        // Locking X and Z rotation means the random bounce torque only spins the ball around Y.
        if (_index >= 0)
        {
            transform.localRotation = Quaternion.identity;
            rb.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
        }
        else
        {
            rb.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
        }
    }

    private void Start()
    {
        _main_particleFly = particleFly.main;
        _main_particleHit = particleHit.main;
        helixGame = HelixGame.Instance;

        startPosition = transform.localPosition;

        maxVelocitySQRMagnitude = maxVelocityMagnitude * maxVelocityMagnitude;
    }

    public void Reset()
    {
        transform.localPosition = startPosition;
        rb.velocity = Vector3.zero;
        particleFly.Clear(true);
        particleHit.Clear(true);
        oldY = 0;
        flyDistance = 0;
    }

    public void SetBasicColor(Color _clr)
    {
        basicColor = _clr;

        // The gradient runs from the basic color at 0 to red at 1, and Update evaluates it by fall
        // progress.
        grad = new Gradient();
        GradientColorKey[] key = new GradientColorKey[2];
        key[0].time = 0;
        key[0].color = basicColor;
        key[1].time = 1;
        key[1].color = Color.red;

        grad.colorKeys = key;
    }

    private void FixedUpdate()
    {
        isWasCollideInThisFrame = false;

        if(rb.velocity.sqrMagnitude >= maxVelocitySQRMagnitude)
        {
            rb.velocity = rb.velocity.normalized * maxVelocityMagnitude;
        }
    }

    private void OnCollisionEnter(Collision coll)
    {
        if(!helixGame.isStarted)
        {
            return;
        }

        if (!isWasCollideInThisFrame)
        {
            // Zeroing velocity first makes every bounce start from rest, so the jump does not
            // depend on impact speed.
            rb.velocity = Vector3.zero;
            rb.AddForce(Vector3.up * forceUp);
            rb.angularVelocity = Vector3.zero;
            rb.AddTorque(Random.onUnitSphere * torqueMultiplier);

            isWasCollideInThisFrame = true;

            // Fall tracking restarts here, but isImmortal keeps the previous fall's value until
            // the next Update, so the checks below still see it.
            oldY = 0;
            flyDistance = 0;

            _main_particleHit.startColor = curColor;
            particleHit.transform.position = coll.contacts[0].point;
            particleHit.Play();
            tweenScale.ResetToBeginning();
            tweenScale.PlayForward();

            HelixPart tempPart = coll.collider.attachedRigidbody.GetComponent<HelixPart>();

            if (tempPart != null)
            {
                GameObject blot = Instantiate(blotPrefab, tempPart.transform);
                Vector3 pos = transform.position;
                // The blot sits at the ball's X and Z on the top face of the hit collider's bounds
                // and is parented to the part so it turns with it.
                pos.y = coll.collider.bounds.center.y + coll.collider.bounds.extents.y;
                blot.transform.position = pos;
                blot.GetComponent<Blot>().ChangeColor(curColor);

                if (tempPart.isDeath && !isImmortal)
                {
                    helixGame.loseBlock = tempPart.parentBlock;
                    GameOver(false);
                }

                if (tempPart.parentBlock.isLast)
                {
                    GameOver(true);
                }
            }

            // An immortal hit on any block but the last recolors that block to the basic color and
            // throws it as an immortal destroy.
            if (isImmortal && tempPart != null && !tempPart.parentBlock.isLast)
            {
                tempPart.parentBlock.ChangeColor(basicColor);
                tempPart.parentBlock.ThrowBlock(true);
            }

            soundHit.Play();

            if (isNeedVibrateOnHit)
            {
                if (!isImmortal)
                {
                    Vibration.Vibrate(timeVibrateMS);
                }
                else
                {
                    Vibration.Vibrate(immortalTimeVibrateMS);
                }
            }

        }
    }

    private void OnTriggerEnter(Collider coll)
    {
        HelixBonus tempBonus = coll.gameObject.GetComponent<HelixBonus>();
        if(tempBonus != null)
        {
            tempBonus.Take();
        }
    }

    private void Update()
    {
        // Fly particles show only while the rigidbody is non-kinematic, and are toggled only when
        // the two states disagree.
        if (rb.isKinematic == particleFly.gameObject.activeSelf)
        {
            particleFly.gameObject.SetActive(!rb.isKinematic);
        }

        // An oldY of 0 means not yet sampled. Only downward motion adds distance, and because oldY
        // keeps the lowest point, rising adds nothing and a later fall counts only below that
        // point.
        if (oldY != 0)
        {
            if (transform.position.y < oldY)
            {
                flyDistance += oldY - transform.position.y;
                oldY = transform.position.y;
            }
        }
        else
        {
            oldY = transform.position.y;
        }

        if(flyDistance >= flyDistanceStartRed)
        {
            isImmortal = true;

            if(flyDistance >= flyDistanceEndRed)
            {
                ChangeColor(grad.Evaluate(1));
                _main_particleFly.startSizeMultiplier = pf_endSize;
            }
            else
            {
                // Example: start 2, end 6 and flyDistance 4 give progress 0.5, halfway along both
                // the gradient and the particle size.
                redProgress = ((flyDistance - flyDistanceStartRed) / (flyDistanceEndRed - flyDistanceStartRed));
                ChangeColor(grad.Evaluate(redProgress));
                _main_particleFly.startSizeMultiplier = Mathf.Lerp(pf_startSize, pf_endSize, redProgress);
            }
        }
        else
        {
            isImmortal = false;
            ChangeColor(basicColor);
            _main_particleFly.startSizeMultiplier = pf_startSize;
        }
    }

    void ChangeColor(Color _clr)
    {
        // Skipped when unchanged, since Update calls this every frame.
        if (_clr != curColor)
        {
            curColor = _clr;
            // sharedMaterial changes the material asset itself, so every renderer using it is
            // tinted.
            mr.sharedMaterial.color = curColor;
            _main_particleFly.startColor = curColor;
        }
    }

    void GameOver(bool isWin)
    {
        // Kinematic stops physics, and Update then hides the fly particles.
        rb.isKinematic = true;
        helixGame.GameOver(isWin);
    }

    public void SecondChanceWasActivated()
    {
        rb.isKinematic = false;
        // A small upward velocity restarts motion with fall tracking cleared.
        rb.velocity = Vector3.up;
        oldY = 0;
        flyDistance = 0;
    }

    public void TakeBonus_Immortal()
    {
        // Jumping to the end distance makes the next Update fully red and immortal until the next
        // bounce resets the distance.
        flyDistance = flyDistanceEndRed;
    }
}

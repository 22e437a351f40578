/*
 * Runs one helix-tower round. Init reads the saved level, sizes the tower and builds at most ten
 * rings up front. Each passed ring, reported through BlockWasThrow, pays currency and schedules
 * one more ring at the end of the frame, until maxBlockInTower rings exist. While isStarted is
 * true, Update rotates the tower from a one-finger drag and throws any ring the ball has dropped
 * past. GameOver shows the win or lose window; a win saves the next level, and ResetGame destroys
 * the rings and cylinder segments before calling Init again. Setting isStarted also pauses or
 * resumes the ball's physics.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Pet;

public class HelixGame : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it points at the most recently woken instance; HelixGameDebug reaches
    /// the game through it.
    /// </summary>
    public static HelixGame Instance;
    [Header("Blocks")]
    public List<HelixBlock> blocks = new List<HelixBlock>();
    /// <summary>
    /// Scratch list so UpdateBlocks removes thrown rings after its foreach; removing from blocks
    /// inside that loop would break the enumeration.
    /// </summary>
    private List<HelixBlock> delBlocks = new List<HelixBlock>();
    [HideInInspector]
    public List<GameObject> cylinders = new List<GameObject>();

    private bool __isStarted;
    /// <summary>
    /// The setter acts only on a real change and makes the ball's rigidbody kinematic whenever play
    /// stops, so the ball hangs still while the selector or a game-over window is open; ball.rb
    /// must be assigned before the first set.
    /// </summary>
    public bool isStarted
    {
        get
        {
            return __isStarted;
        }

        set
        {
            if (__isStarted != value)
            {
                __isStarted = value;

                ball.rb.isKinematic = !__isStarted;
            }
        }
    }

    public GameObject helixGameObj;
    public GameObject helixGameObjUI;

    [Header("Tower Settings")]
    public float distanceBetweenBlocks;
    public Transform cylinder;
    public GameObject cylinderPrefab;
    /// <summary>
    /// Counts rings built this round and doubles as the zero-based index of the next ring, which
    /// fixes its height and whether it is First, Center or Last.
    /// </summary>
    public int howManyBlockWasCreated;
    public int basicCountBlocks = 15;
    public int maxBlockInTower;
    private int __blocksWasPassed;

    [Header("Rotate")]
    public Transform rotateObject;
    /// <summary>
    /// An oldPosX of 0 means there is no previous sample; UpdateRotation resets it whenever the
    /// touch count is not one.
    /// </summary>
    public float oldPosX, mousePosX;
    public float rotateSpeed, maxRotateSpeed;
    public GameObject topCylinder;

    [Header("Ball")]
    public HelixBall ball;
    public float offsetCheckHeight;

    [Header("Reward")]
    public GameObject rewardPrefab;
    public Transform rewardsParent;
    public int rewardPerBlock;

    [Header("Level Settigs")]
    public int currentLevel;

    [Header("Level UI")]
    public UI2DSprite progressBar;
    public UI2DSprite spriteCurLevel;
    public UI2DSprite spriteNextLevel;
    private Color startSpriteNextLevelColor;
    public UILabel labelCurLevel;
    public UILabel labelNextLevel;

    [Header("GameOver")]
    public GameObject gameOverWindowLose;
    public GameObject gameOverWindowWin;
    public UILabel percentLabel;
    public UILabel winLabel;
    public TweenPosition winTweenPos;
    public TweenAlpha winTweenAlpha;


    [Header("Sounds")]
    public AudioSource soundImmortalBallDestroy;
    public AudioSource soundThrowBlock;
    public AudioSource soundWin;

    [Header("Fireworks Particle")]
    public ParticleSystem[] fireworksParticles;

    [Header("Second Chance")]
    public HelixSecondChanceTBI helixSecondChanceTBI;
    public GameObject secondChanceWindow;
    public TweenFill tweenFill;
    public bool isWasSecondChanceShowAtThisRound;

    [HideInInspector]
    public HelixBlock loseBlock;

    /// <summary>
    /// Weights handed to BlockGenerator for the ring being built; rewritten on every GenerateBlock
    /// call.
    /// </summary>
    public float[] chance;
    private float rotateDelta;

    private PositionInfo posInfo;

    [Header("Select And Make")]
    public GameObject btnOpenSelect;
    public GameObject ballSelect;
    [HideInInspector]
    public bool isNeedUseBasicColor = true;

    [Header("Count Loses")]
    public int countLoses;

    [Header("Crystal")]
    public GameObject crystalPrefab;
    public bool isNeedCrystalInThisLevel;
    public bool isWasCrystalSpawn;
    /// <summary>
    /// Ring distance from the tower's end, drawn in Init; the crystal lands on the ring whose
    /// creation index equals maxBlockInTower minus this value.
    /// </summary>
    public int numberFromTheEnd_BlockWithCrystal;


    [Header("Bonus Immortal")]
    public GameObject bonusImmortalPrefab;
    public bool isWasBonusImmortalSpawn;
    public int numberFromTheEnd_BlockWithImmortalBonus;

    [Header("Shop")]
    public HelixSelectBall[] ballsInShop;

    /// <summary>
    /// Hides the ball selector and resumes play, undoing BtnOpenSelect.
    /// </summary>
    public void CloseMakeAndSelect()
    {
        isStarted = true;
        ballSelect.SetActive(false);
        btnOpenSelect.SetActive(true);
    }

    /// <summary>
    /// Pauses play through isStarted, so Update stops rotating and throwing rings while the
    /// selector is shown.
    /// </summary>
    public void BtnOpenSelect()
    {
        isStarted = false;
        btnOpenSelect.SetActive(false);
        ballSelect.SetActive(true);
        if (Analytics.Instance != null)
        {
            AnalitycsEvent tempEvent = new AnalitycsEvent(AnalitycsEventType.HelixGame + "OpenSelect");
            Analytics.Instance.AddLog(tempEvent);
        }
    }

    private void Awake()
    {
        Instance = this;
    }
    /// <summary>
    /// Starts a round; Start calls it too. isNeedUseBasicColor is reset before Init because Init's
    /// last step reselects the saved ball.
    /// </summary>
    public void BtnGame()
    {
        if (RateDialog.Instance != null)
        {
            RateDialog.Instance.canShowInRuntime = false;
        }
        isNeedUseBasicColor = true;
        Init();
        UpdateStateMusic();
        if (Analytics.Instance != null)
        {
            AnalitycsEvent tempEvent = new AnalitycsEvent(AnalitycsEventType.HelixGame + "GameOpened");
            Analytics.Instance.AddLog(tempEvent);
        }
    }

    /// <summary>
    /// Captures the next-level icon colour before anything changes it; a win overwrites it and
    /// ResetGame restores it from this copy.
    /// </summary>
    private void Start()
    {
        startSpriteNextLevelColor = spriteNextLevel.color;
        BtnGame();
    }

    /// <summary>
    /// Setting the value also refreshes the progress bar as passed / (maxBlockInTower - 1); with 20
    /// rings, 10 passed gives 10/19 ≈ 0.53 and 19 passed fills it.
    /// </summary>
    public int blocksWasPassed
    {
        get
        {
            return __blocksWasPassed;
        }

        set
        {
            __blocksWasPassed = value;
            progressBar.fillAmount = (float)__blocksWasPassed / (float)(maxBlockInTower - 1);
        }
    }

    /// <summary>
    /// Adds 0.5 ring per level for levels 1–50, 0.25 per level for 51–100 and 0.1 per level for
    /// 101–200 to basicCountBlocks, then truncates; with a base of 15, level 60 gives 15 + 25 + 2.5
    /// = 42.5, so 42 rings.
    /// </summary>
    private int CalculateMaxBlockInTower(int _level)
    {
        float tempCount = basicCountBlocks;
        tempCount += Mathf.Min(_level, 50) * 0.5f;
        tempCount += Mathf.Max(Mathf.Min(_level - 50, 50), 0) * 0.25f;
        tempCount += Mathf.Max(Mathf.Min(_level - 100, 100), 0) * 0.1f;
        return (int)tempCount;
    }

    /// <summary>
    /// Everything below derives from currentLevel, so the saved level is read first; the default of
    /// 1 applies on first launch.
    /// </summary>
    private void Init()
    {
        currentLevel = PlayerPrefs.GetInt("HelixGame_CurrentLevel", 1);

        isStarted = true;
        btnOpenSelect.SetActive(true);

        helixGameObj.SetActive(true);
        helixGameObjUI.SetActive(true);


        // Truncated fifth of the level, so level 12 pays 6 + 2 = 8 per ring.
        rewardPerBlock = 6 + (int)(currentLevel / 5f);

        maxBlockInTower = CalculateMaxBlockInTower(currentLevel);

        howManyBlockWasCreated = 0;
        // Goes through the property so the progress bar is emptied too.
        blocksWasPassed = 0;

        labelCurLevel.text = currentLevel.ToString();
        labelNextLevel.text = (currentLevel + 1).ToString();

        // Palettes cycle with the level; with four palettes, level 1 uses index 3 and level 2 uses
        // index 0.
        ColorsSettings.Instance.SetSettings((currentLevel + 2) % ColorsSettings.Instance.colorSettings.Length);

        // Crystal
        if(currentLevel >= 3)
        {
            // The integer Random.Range yields 0–99, so 31 of 100 values pass, about a 31% chance
            // from level 3 on.
            isNeedCrystalInThisLevel = Random.Range(0, 100) <= 30;
        }
        else
        {
            isNeedCrystalInThisLevel = false;
        }

        isWasCrystalSpawn = false;
        // Integer range 3–9; the maximum is exclusive.
        numberFromTheEnd_BlockWithCrystal = Random.Range(3, 10);

        // Bonus
        isWasBonusImmortalSpawn = false;
        // Integer draw from 6 up to maxBlockInTower - 5; with 15 rings that is 6–10, putting the
        // bonus on creation index 5–9.
        numberFromTheEnd_BlockWithImmortalBonus = Random.Range(6, maxBlockInTower - 4);

        // Only the first ten rings, or fewer for a short tower, are built now; the rest are added
        // one at a time as rings are passed.
        for (int i = 0; i < Mathf.Min(maxBlockInTower, 10); i++)
        {
            GenerateBlock();
        }

        isWasSecondChanceShowAtThisRound = false;
        secondChanceWindow.SetActive(false);

        HideFireworks();

        if (AchieveManager.Instance != null)
        {
            AchieveManager.Instance.SetLevel(AchieveManager.TypeAchive.Helix_LevelReached, currentLevel);
        }

        // Uses the index saved by SelectPreparedBall as a position in ballsInShop, restoring the
        // last chosen ball each round.
        ballsInShop[PlayerPrefs.GetInt("HelixGame_LastPreparedBallIndex", 0)].SelectThisBall();
    }

    /// <summary>
    /// The first and last rings get weights {0, 1, 0}; middle rings get {0.7, 10, level × 0.1 +
    /// index × 0.05} with the third clamped to 0–20, so ring 4 on level 10 gets 1.2. The new ring
    /// sits distanceBetweenBlocks × index below the cylinder's origin.
    /// </summary>
    private void GenerateBlock()
    {
        if (howManyBlockWasCreated != 0)
        {
            if (howManyBlockWasCreated + 1 != maxBlockInTower)
            {
                chance = new float[3] { 0.7f, 10.0f, Mathf.Clamp(currentLevel * 0.1f + howManyBlockWasCreated * 0.05f, 0, 20) };
            }
            else
            {
                chance = new float[3] { 0.0f, 1.0f, 0.0f };
            }
        }
        else
        {
            chance = new float[3] { 0.0f, 1.0f, 0.0f };
        }

        if (howManyBlockWasCreated == 0)
        {
            posInfo = PositionInfo.First;
        }
        else if (howManyBlockWasCreated + 1 == maxBlockInTower)
        {
            posInfo = PositionInfo.Last;
        }
        else
        {
            posInfo = PositionInfo.Center;
        }

        GameObject blockObj = BlockGenerator.Instance.GenerateBlock(chance, posInfo);

        blockObj.transform.SetParent(cylinder);
        blockObj.transform.position = (cylinder.transform.position) + new Vector3(0, distanceBetweenBlocks * -howManyBlockWasCreated, 0);
        blocks.Add(blockObj.GetComponent<HelixBlock>());


        // Matches only the one ring whose index equals the target, and the flag keeps it to one
        // crystal per round.
        if (isNeedCrystalInThisLevel && !isWasCrystalSpawn && howManyBlockWasCreated == maxBlockInTower - numberFromTheEnd_BlockWithCrystal)
        {
            SpawnPrefabOnBlock(crystalPrefab, blockObj.GetComponent<HelixBlock>());
            isWasCrystalSpawn = true;
        }

        // Unlike the crystal, the immortal bonus is placed every round, with no chance roll.
        if (!isWasBonusImmortalSpawn && howManyBlockWasCreated == maxBlockInTower - numberFromTheEnd_BlockWithImmortalBonus)
        {
            SpawnPrefabOnBlock(bonusImmortalPrefab, blockObj.GetComponent<HelixBlock>());
            isWasBonusImmortalSpawn = true;
        }


        // Each ring gets a cylinder segment at its own position, tinted with the current palette;
        // it is tracked in cylinders so ResetGame can destroy it.
        GameObject tempCylinderObj = Instantiate(cylinderPrefab, cylinder);
        tempCylinderObj.transform.position = blockObj.transform.position;
        tempCylinderObj.GetComponentInChildren<MeshRenderer>().material = ColorsSettings.Instance.cylinderTowerMaterial;
        cylinders.Add(tempCylinderObj);

        // Incremented last, so every check above sees this ring's zero-based index.
        howManyBlockWasCreated++;
    }

    /// <summary>
    /// Draws random parts until one without isDeath turns up, then parents the prefab to that
    /// part's pointForCrystal at its local origin, so the prefab moves with that part.
    /// </summary>
    public void SpawnPrefabOnBlock(GameObject _prefab, HelixBlock _block)
    {
        HelixPart tempPart = null;
        do
        {
            tempPart = _block.partsInBlock[UnityEngine.Random.Range(0, _block.partsInBlock.Count)];
        }
        while (tempPart.isDeath);

        GameObject tempObj = Instantiate(_prefab, tempPart.pointForCrystal);
        tempObj.transform.localPosition = Vector3.zero;
        tempObj.transform.localRotation = Quaternion.identity;
        tempObj.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Builds one ring after the current frame ends; BlockWasThrow starts this once per passed
    /// ring.
    /// </summary>
    private IEnumerator GenerateBlock_Cor()
    {
        yield return new WaitForEndOfFrame();

        // Rechecked, as two rings thrown in one frame both schedule a ring.
        if (howManyBlockWasCreated < maxBlockInTower)
        {
            GenerateBlock();
        }
    }


    /// <summary>
    /// Nothing moves while isStarted is false, which freezes the tower behind the windows and the
    /// selector.
    /// </summary>
    void Update()
    {
        if (isStarted)
        {
            UpdateRotation();

            UpdateBlocks();
        }
    }

    /// <summary>
    /// Horizontal position is taken as a fraction of screen width, scaled by rotateSpeed and the
    /// frame time, then clamped to ±maxRotateSpeed × deltaTime degrees; a drag of 0.1 with
    /// rotateSpeed 3000 at 0.016 s gives 4.8°, which a maxRotateSpeed of 200 cuts to 3.2°.
    /// </summary>
    private void UpdateRotation()
    {
        if(Input.touches.Length != 1)
        {
            // Clearing the sample makes the first frame of a new touch only record a position, so
            // the tower does not jump.
            oldPosX = 0;
            return;
        }

        mousePosX = Input.mousePosition.x / Screen.width;

        if (oldPosX != 0)
        {
            rotateDelta = (mousePosX - oldPosX) * rotateSpeed * Time.deltaTime;
            rotateDelta = Mathf.Clamp(rotateDelta, -maxRotateSpeed * Time.deltaTime, maxRotateSpeed * Time.deltaTime);
            rotateObject.Rotate(Vector3.up, rotateDelta);
        }

        oldPosX = mousePosX;
    }

    /// <summary>
    /// A ring is thrown once the ball's y falls below the ring's y plus offsetCheckHeight; null
    /// entries are skipped.
    /// </summary>
    private void UpdateBlocks()
    {
        foreach (HelixBlock block in blocks)
        {
            if (block == null) continue;
            if (block.transform.position.y + offsetCheckHeight > ball.transform.position.y)
            {
                block.ThrowBlock(false);
                delBlocks.Add(block);
            }
        }

        if (delBlocks.Count != 0)
        {
            for (int i = 0; i < delBlocks.Count; i++)
            {
                blocks.Remove(delBlocks[i]);
            }

            delBlocks.Clear();
        }
    }

    /// <summary>
    /// The first passed ring calls GameTap, which hides the select button. Every ring pays
    /// rewardPerBlock, shows a floating reward and, while the tower is not complete, queues one
    /// more ring.
    /// </summary>
    public void BlockWasThrow(bool _isImmortalDestroy)
    {
        if(blocksWasPassed == 0)
        {
            GameTap();
        }

        blocksWasPassed++;

        RewardedVideoController.Instance.AddCurrency(rewardPerBlock, true);
        GameObject tempReward = Instantiate(rewardPrefab, rewardsParent);
        tempReward.GetComponent<HelixReward>().ChangeText("+ " + rewardPerBlock);

        if (howManyBlockWasCreated < maxBlockInTower)
        {
            StartCoroutine(GenerateBlock_Cor());
        }

        if (_isImmortalDestroy)
        {
            soundImmortalBallDestroy.Play();
        }
        else
        {
            soundThrowBlock.Play();
        }

    }

    /// <summary>
    /// The win label and analytics event use the level just finished, because LevelUp comes after
    /// them. A loss shows passed / (maxBlockInTower - 1) truncated to a whole percent, so 7 of 15
    /// rings reads 50%, then may offer the second chance.
    /// </summary>
    public void GameOver(bool isWin)
    {
        isStarted = false;

        if (isWin)
        {
            gameOverWindowWin.SetActive(true);

            winLabel.text = LanguageTexts.Instance.GetText("LevelPassed_01") + "  " + currentLevel + "  " + LanguageTexts.Instance.GetText("LevelPassed_02");

            winTweenPos.ResetToBeginning();
            winTweenPos.PlayForward();
            winTweenAlpha.ResetToBeginning();
            winTweenAlpha.PlayForward();

            // Gives the next-level icon the current-level colour to show it was reached; ResetGame
            // restores the original.
            spriteNextLevel.color = spriteCurLevel.color;

            if (Analytics.Instance != null)
            {
                AnalitycsEvent tempEvent = new AnalitycsEvent(AnalitycsEventType.HelixGame + "_LevelReached_" + currentLevel);
                Analytics.Instance.AddLog(tempEvent);
            }

            soundWin.Play();
            LevelUp();

            UpdateStateMusic();

            if (CustomCurrencyData.Instance)
            {
                CustomCurrencyData.Instance.AddCustomCurrency(1, true);
            }

            ShowFireworks();
        }
        else
        {
            gameOverWindowLose.SetActive(true);

            percentLabel.text = (int)((float)blocksWasPassed / (float)(maxBlockInTower - 1) * 100) + "% " + LanguageTexts.Instance.GetText("Completed");

            if (IsNeedShowSecondChanceWindow())
            {
                OpenSecondChanceWindow();
            }
        }
    }

    private void LevelUp()
    {
        currentLevel++;

        PlayerPrefs.SetInt("HelixGame_CurrentLevel", currentLevel);
    }

    /// <summary>
    /// Runs after LevelUp, so IsNeedShowIntBanner sees the incremented level.
    /// </summary>
    public void ResetGameAfterWin()
    {
        if (IsNeedShowIntBanner() && AdMob.Instance != null)
        {
            AdMob.Instance.ShowInterstitial();
        }
        ResetGame();
    }

    /// <summary>
    /// The rings and segments are destroyed after 0.01 s, but the lists are emptied at once, so
    /// only the rings Init builds next are tracked. The rotation is reset first so the new rings
    /// line up.
    /// </summary>
    public void ResetGame()
    {
        foreach (HelixBlock block in blocks)
        {
            Destroy(block.gameObject, 0.01f);
        }
        blocks.Clear();
        delBlocks.Clear();

        foreach (GameObject obj in cylinders)
        {
            Destroy(obj, 0.01f);
        }
        cylinders.Clear();

        rotateObject.rotation = Quaternion.identity;

        Init();

        ball.Reset();

        HelixCamera.Instance.Reset();

        gameOverWindowLose.SetActive(false);
        gameOverWindowWin.SetActive(false);

        spriteNextLevel.color = startSpriteNextLevelColor;
    }

    /// <summary>
    /// Every 20th call resets the counter, and an interstitial is shown only from level 20 on.
    /// </summary>
    public void BtnReset()
    {
        countLoses++;

        if (countLoses >= 20)
        {
            countLoses = 0;
            if(currentLevel >= 20 && AdMob.Instance != null)
            {
                AdMob.Instance.ShowInterstitial();
            }
        }

        ResetGame();
    }

    public void BtnMusic()
    {
        UpdateStateMusic();
    }

    public void UpdateStateMusic()
    {

    }

    public void ShowFireworks()
    {
        for (int i = 0; i < fireworksParticles.Length; i++)
        {
            fireworksParticles[i].Play();
        }
    }


    /// <summary>
    /// Init calls this, so each round starts without particles left over from the last win.
    /// </summary>
    public void HideFireworks()
    {
        for (int i = 0; i < fireworksParticles.Length; i++)
        {
            fireworksParticles[i].Clear();
        }
    }

    /// <summary>
    /// The flag limits the window to once per round; Init clears it.
    /// </summary>
    private void OpenSecondChanceWindow()
    {
        isWasSecondChanceShowAtThisRound = true;

        secondChanceWindow.SetActive(true);

        tweenFill.ResetToBeginning();
        tweenFill.PlayForward();
    }

    /// <summary>
    /// loseBlock is never assigned in this class and must be set before this runs; play resumes and
    /// both the ring and the ball are told the chance was used.
    /// </summary>
    public void ActivateSecondChance()
    {
        isStarted = true;

        gameOverWindowLose.SetActive(false);

        loseBlock.SecondChanceWasActivated();

        ball.SecondChanceWasActivated();

        secondChanceWindow.SetActive(false);
    }

    /// <summary>
    /// The indicator is refreshed before any check, even one that refuses. The window needs: not
    /// yet shown this round, level 3 or higher, more than five rings passed, and the indicator
    /// available.
    /// </summary>
    private bool IsNeedShowSecondChanceWindow()
    {
        helixSecondChanceTBI.UpdateIndicator();

        if (isWasSecondChanceShowAtThisRound) return false;
        if (currentLevel <= 2) return false;
        if (blocksWasPassed <= 5) return false;
        if (!helixSecondChanceTBI.available) return false;

        return true;
    }

    public void SecondChanceDeclined()
    {
        secondChanceWindow.SetActive(false);
    }

    /// <summary>
    /// Acts only while the select button is visible, so it starts play once per round.
    /// </summary>
    public void GameTap()
    {
        if(btnOpenSelect.activeSelf)
        {
            isStarted = true;
            btnOpenSelect.SetActive(false);
        }
    }

    /// <summary>
    /// Called after LevelUp, so n = currentLevel - 1 is the level just won. For n up to 6 it is
    /// true only at 3 and 6; from 50 on it is always true; in between it is true for even n, so
    /// winning level 8 shows an ad and level 9 does not.
    /// </summary>
    private bool IsNeedShowIntBanner()
    {
        if(currentLevel - 1 <= 6)
        {
            if((currentLevel - 1) % 3 == 0)
            {
                return true;
            }
            return false;
        }

        if (currentLevel - 1 >= 50)
        {
            return true;
        }

        if ((currentLevel - 1) % 2 == 0)
        {
            return true;
        }

        return false;
    }

    public void SetBallModel(int _index)
    {
        ball.SetModel(_index);
    }

    public void SetMaterial(Material _material)
    {
        ball.mr.material = _material;
    }

    public void SetColor(Color _color)
    {
        ball.mr.sharedMaterial.color = _color;
        ball.SetBasicColor(ball.mr.material.color);
    }

    /// <summary>
    /// The material is applied before the colour so the colour lands on the new material; otherwise
    /// the palette is reapplied. Play then resumes, and the model index is saved for Init.
    /// </summary>
    public void SelectPreparedBall(int _ballModelIndex, Material _material, Color _color, bool _isNeedUseBasicColor)
    {
        isNeedUseBasicColor = _isNeedUseBasicColor;

        SetBallModel(_ballModelIndex);

        if(_material != null)
        {
            SetMaterial(_material);
        }

        if(!isNeedUseBasicColor)
        {
            SetColor(_color);
        }
        else
        {
            ColorsSettings.Instance.ApplyCurrentSettings();
        }

        isStarted = true;
        ballSelect.SetActive(false);

        PlayerPrefs.SetInt("HelixGame_LastPreparedBallIndex", _ballModelIndex);
    }

    /// <summary>
    /// Throws up to the first four tracked rings, 0.16 s apart, but never the last entry in blocks,
    /// so with three rings only two are thrown.
    /// </summary>
    [ContextMenu("TakeImmortalBonus")]
    public void TakeBonus_Immortal()
    {
        ball.TakeBonus_Immortal();

        for (int i = 0; i < 4 && i < blocks.Count - 1; i++)
        {
            StartCoroutine(ThrowBlock_Cor(blocks[i], i * 0.16f));
        }
    }


    /// <summary>
    /// The ring may have been destroyed during the wait, hence the null check.
    /// </summary>
    private IEnumerator ThrowBlock_Cor(HelixBlock _block, float _time)
    {
        yield return new WaitForSeconds(_time);

        if(_block != null)
        {
            _block.ThrowBlock(true);
        }
    }

    public void ShowIntBanner()
    {
        if(AdMob.Instance)
        {
            AdMob.Instance.ShowInterstitialBanner();
        }
    }
}

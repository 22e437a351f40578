using UnityEngine;
using System.Collections;

/// <summary>
/// Runs one level: the player shoots paint at the disk on a tap, a good shot paints the disk's next
/// part, a full disk breaks its walls and the player moves on to the next one, and the level is won
/// after the last disk. A shot into a wall loses; a second chance resumes the same disk.
/// </summary>
public class PaintPop_Controller : MonoBehaviour {
    public static PaintPop_Controller Instance;

    [Header("GameState")]
    public PaintPop_Controller_State state;
    public PaintPop_Controller_Mode mode;

    [Header("Level")]
    public int currentLevel;
    public int countDisksInLevel;
    public int curDiskIndex;
    public UILabel labelCurLevel;

    [Header("Player And Disk")]
    public PaintPop_Player player;
    public PaintPop_Disk disk;
    private Vector3 diskStartPosition;

    [Header("Rainbow Attack")]
    public int countShotsToRainbow = 10;
    public int countShotsInRow;
    public AudioSource soundRainbowAttackActivated;

    [Header("Second Chance")]
    public PaintPop_TBI paintPopTBI;
    public GameObject secondChanceWindow;
    public bool isWasSecondChanceShowAtThisRound;

    [Header("GameOver")]
    public GameObject gameOverWindowLose;
    public GameObject gameOverWindowWin;
    public UILabel winLabel;

    private PaintPop_LevelController pp_levelController;

    private void Awake() {
        Instance = this;
        diskStartPosition = disk.transform.position;
    }

    void Start() {
        pp_levelController = PaintPop_LevelController.Instance;

        if (RateDialog.Instance != null) {
            RateDialog.Instance.canShowInRuntime = false;
        }

        currentLevel = PlayerPrefs.GetInt("PaintPop_Controller_CurrentLevel", 1);
        Init();
    }

    /// <summary>
    /// Builds the level's disks and walls; the first disk's walls are shown and the game waits for
    /// taps. The player's Init reads countDisksInLevel, so it runs after the level controller's.
    /// </summary>
    public void Init() {
        if (mode == PaintPop_Controller_Mode.Rainbow) {
            DeactivateRainbowAttack();
        }
        curDiskIndex = 0;
        countShotsInRow = 0;
        isWasSecondChanceShowAtThisRound = false;

        gameOverWindowLose.SetActive(false);
        gameOverWindowWin.SetActive(false);
        secondChanceWindow.SetActive(false);
        labelCurLevel.text = string.Empty + currentLevel;

        disk.transform.position = diskStartPosition;
        disk.ResetDisk();

        pp_levelController.Init(currentLevel);
        pp_levelController.emptydisks[curDiskIndex].WallSetActive(true);

        player.Init();
        player.Reset();
        PaintPop_ColorsController.Instance.Init(currentLevel - 1, false);

        state = PaintPop_Controller_State.S1_Game;
    }

    private void Update() {
        // The attack lasts as long as its sound.
        if (mode == PaintPop_Controller_Mode.Rainbow && !soundRainbowAttackActivated.isPlaying) {
            DeactivateRainbowAttack();
        }
    }

    public void GameTap() {
        if (state == PaintPop_Controller_State.S1_Game) {
            player.Shoot();
        }
    }

    /// <summary>
    /// A shot that reports OK after the game state changed is dropped.
    /// </summary>
    public void OnRaycast_Ok() {
        if (state != PaintPop_Controller_State.S1_Game) {
            return;
        }

        Material material = PaintPop_ColorsController.Instance.GetMaterial(disk.curIndex);
        ParticleSystem particle = PaintPop_ParticleList.Instance.GetParticle();
        particle.transform.position = disk.parts[disk.curIndex].transform.position;
        ParticleSystem.MainModule main = particle.main;
        main.startColor = material.color;
        particle.Play();

        disk.PaintPart(material);

        if (disk.IsFull()) {
            if (curDiskIndex + 1 >= countDisksInLevel) {
                GameOverWin();
            }
            else {
                StartCoroutine(MoveToNextDisk_Cor());
            }
            return;
        }

        countShotsInRow++;
        if (mode == PaintPop_Controller_Mode.Basic && countShotsInRow >= countShotsToRainbow) {
            ActivateRainbowAttack();
        }
    }

    /// <summary>
    /// A near miss breaks the row of clean shots that charges the rainbow attack.
    /// </summary>
    public void OnRaycast_Near() {
        countShotsInRow = 0;
    }

    public void OnRaycast_Lose() {
        state = PaintPop_Controller_State.S3_GameOver;
        pp_levelController.PauseRotation();

        gameOverWindowLose.SetActive(true);
        if (IsNeedShowSecondChanceWindow()) {
            OpenSecondChanceWindow();
        }
    }

    /// <summary>
    /// Breaks the full disk's walls, moves the player and the disk to the next place and shows its
    /// walls; taps count again once the player has arrived.
    /// </summary>
    private IEnumerator MoveToNextDisk_Cor() {
        state = PaintPop_Controller_State.S2_GoToNextDisk;
        pp_levelController.StartDestoryWalls();

        curDiskIndex++;
        player.MoveToNextDisk();
        disk.transform.position = pp_levelController.emptydisks[curDiskIndex].transform.position;
        disk.ResetDisk();
        pp_levelController.emptydisks[curDiskIndex].WallSetActive(true);
        pp_levelController.wallsRotation = pp_levelController.emptydisks[curDiskIndex].GetAllWallsRotation();

        yield return new WaitForSeconds(pp_levelController.TIME_MOVE_TO_DISK);

        if (state == PaintPop_Controller_State.S2_GoToNextDisk) {
            state = PaintPop_Controller_State.S1_Game;
        }
    }

    private void GameOverWin() {
        state = PaintPop_Controller_State.S3_GameOver;
        pp_levelController.StartDestoryWalls();

        gameOverWindowWin.SetActive(true);
        if (LanguageTexts.Instance != null) {
            winLabel.text = LanguageTexts.Instance.GetText("LevelPassed_01") + "  " + currentLevel + "  " + LanguageTexts.Instance.GetText("LevelPassed_02");
        }
        else {
            winLabel.text = @"Level   " + currentLevel + "   Completed";
        }

        LevelUp();
    }

    private void LevelUp() {
        currentLevel++;
        PlayerPrefs.SetInt("PaintPop_Controller_CurrentLevel", currentLevel);
    }

    /// <summary>
    /// The win window's next and the lose window's retry: a new level after a win, the same one
    /// after a loss.
    /// </summary>
    public void ResetGame() {
        Init();
    }

    private void ActivateRainbowAttack() {
        countShotsInRow = 0;
        mode = PaintPop_Controller_Mode.Rainbow;
        soundRainbowAttackActivated.Play();
        player.SetSlimeMaterial(PaintPop_ColorsController.Instance.rainbowMaterial);
    }

    private void DeactivateRainbowAttack() {
        mode = PaintPop_Controller_Mode.Basic;
        soundRainbowAttackActivated.Stop();
        player.ResetSlimeMaterial();
    }

    private void OpenSecondChanceWindow() {
        isWasSecondChanceShowAtThisRound = true;
        secondChanceWindow.SetActive(true);
    }

    /// <summary>
    /// Resumes the same disk: the walls turn again and taps count.
    /// </summary>
    public void ActivateSecondChance() {
        gameOverWindowLose.SetActive(false);
        secondChanceWindow.SetActive(false);

        pp_levelController.UnPauseRotation();
        state = PaintPop_Controller_State.S1_Game;
    }

    private bool IsNeedShowSecondChanceWindow() {
        paintPopTBI.UpdateIndicator();

        if (isWasSecondChanceShowAtThisRound) {
            return false;
        }

        return paintPopTBI.available;
    }

    public void SecondChanceDeclined() {
        secondChanceWindow.SetActive(false);
    }
}

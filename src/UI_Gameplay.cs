/*
 * Drives the in-level HUD: a navigator slider that fills toward the level length at the game's
 * base speed, boss markers placed along it, and the pause, game-over and end panels. Count
 * advances the slider each frame. When the slider reaches an active marker, Count halts and
 * BossGone raises Boss_Event, waits the fight duration, hides the marker and raises
 * Boss_Gone_Event. BossDeath ends a fight early the same way. Player death pauses the game, and
 * Update shows game-over after deathDelay unscaled seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UI_Gameplay : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other classes reading it in their Start find it.
    /// </summary>
    public static UI_Gameplay Instance;

    private M_Game gameManager;

    [Header("Interfaces")]
    public GameObject Pause_UI;
    public RectTransform Pause_Rect;

    [Space]
    public GameObject GameOver_UI;
    public RectTransform GameOver_Rect;

    [Space]
    public GameObject End_UI;
    public RectTransform End_Rect;
    public Text HighScore;
    public Text EndReward, EndHighScore;

    [Space]
    public RectTransform Navigator_Rect;
    public RectTransform Canvas_Rect;
    private bool isPaused;

    [Header("Navigator UI")]
    public Slider navigator;
    private float navigatorSpeed;
    private float navigatorMax;
    public RectTransform[] navEnemies;
    private int navEnemiesLength;
    /// <summary>
    /// Sized for two markers, so navEnemies may hold at most two entries for the loop in Start to
    /// stay in range.
    /// </summary>
    private float[] navEnemiesPercent = new float[2];
    private float[] navEnemiesPos = new float[2];

    /// <summary>
    /// Toggled rather than set, so each halt (boss reached or level end) must be paired with
    /// exactly one resume from BossGone or BossDeath.
    /// </summary>
    public bool stopCounting;

    public delegate void NavigatorDelegate();
    public NavigatorDelegate Boss_Event;
    public NavigatorDelegate Boss_Gone_Event;
    public NavigatorDelegate Boss_Death;
    public NavigatorDelegate End_Game;

    private float maxFight, maxFight1, maxFight2;

    private Dragon_Player player;
    private bool isPlayerDeath, isCount;

    [Space]
    public float deathDelay;
    private float startDeathDelay;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        startDeathDelay = deathDelay;

        if (M_Game.Instance != null)
        {
            gameManager = M_Game.Instance;
        }
        gameManager.End_Game_Event += EndGame;

        var w = Mathf.Floor(Canvas_Rect.rect.width);
        var h = Mathf.Floor(Canvas_Rect.rect.height);

        // The navigator spans three quarters of the floored canvas width, e.g. a canvas 1920 wide
        // gives 1440. The overlay panels take the full floored canvas size.
        float width = w * 0.75f;
        Navigator_Rect.sizeDelta = new Vector2(width, 50);
        Pause_Rect.sizeDelta = End_Rect.sizeDelta = GameOver_Rect.sizeDelta = new Vector2(w, h);

        int currentLevel = gameManager.currentLevel;
        navigator.value = 0;
        navigatorMax = gameManager.info[currentLevel].levelLength;
        navigator.maxValue = navigatorMax;

        navigatorSpeed = gameManager.gameBaseSpeed;

        maxFight1 = gameManager.info[currentLevel].boss1Dur;
        maxFight2 = gameManager.info[currentLevel].boss2Dur;

        navEnemiesLength = navEnemies.Length;
        navEnemiesPercent[0] = gameManager.info[currentLevel].boss1Pos;
        navEnemiesPercent[1] = gameManager.info[currentLevel].boss2Pos;

        if (navEnemiesLength != 0)
        {
            for (int i = 0; i < navEnemiesLength; i++)
            {
                // Each marker's percentage maps to both screen x and slider units, e.g. boss1Pos
                // 40 with width 1440 and levelLength 500 gives x 576 and a trigger value of 200.
                float widthChange = width * navEnemiesPercent[i] / 100;
                navEnemiesPos[i] = navigatorMax * navEnemiesPercent[i] / 100;
                navEnemies[i].anchoredPosition = new Vector2(widthChange, navEnemies[i].anchoredPosition.y);
            }
        }

        StartCoroutine(Count());

        if (Dragon_Player.Instance != null)
        {
            player = Dragon_Player.Instance;
        }
        player.Player_Death_Event += PlayerDeath;
    }

    void Update()
    {
        // Escape toggles pause only while the player is alive and no death countdown runs.
        if (!isPlayerDeath && !isCount)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Button_Pause();
            }
        } else if (isPlayerDeath && isCount)
        {
            // Counts down in unscaled time so it runs regardless of Time.timeScale. Once below
            // zero it shows the game-over panel, and clearing isCount ends the countdown.
            if (deathDelay >= 0)
            {
                deathDelay -= Time.unscaledDeltaTime;
            } else
            {
                GameOver_UI.SetActive(true);
                isCount = false;
            }
        }
    }

    IEnumerator Count()
    {
        while (enabled)
        {
            // Yielding first moves the slider once per frame, starting the frame after Start.
            yield return null;
            if (!stopCounting)
            {
                // Matches the floored slider value to the marker position exactly, e.g. marker 200
                // fires while the value is in [200, 201). The marker must still be active, so a
                // fight already finished is passed over.
                if (navEnemiesLength > 0 && Mathf.Floor(navigator.value) == navEnemiesPos[0] && navEnemies[0].gameObject.activeInHierarchy)
                {
                    maxFight = maxFight1;
                    stopCounting = !stopCounting;
                    StartCoroutine(BossGone());
                }
                else if (navEnemiesLength > 1 && Mathf.Floor(navigator.value) == navEnemiesPos[1] && navEnemies[1].gameObject.activeInHierarchy)
                {
                    maxFight = maxFight2;
                    stopCounting = !stopCounting;
                    StartCoroutine(BossGone());
                }
                else if (navigator.value < navigatorMax)
                {
                    navigator.value += navigatorSpeed * Time.deltaTime;
                } else
                {
                    // Reaching navigatorMax halts counting and raises End_Game once.
                    stopCounting = !stopCounting;
                    if (End_Game != null)
                    {
                        End_Game();
                    }
                }
            }
        }
    }

    IEnumerator BossGone()
    {
        if (Boss_Event != null)
        {
            Boss_Event();
        }
        yield return new WaitForSeconds(maxFight);
        if (navEnemies[0].gameObject.activeInHierarchy)
        {
            navEnemies[0].gameObject.SetActive(false);
        } else
        {
            navEnemies[1].gameObject.SetActive(false);
        }
        // Resumes counting. The marker is hidden now, so Count won't stop at that position again.
        stopCounting = !stopCounting;
        if (Boss_Gone_Event != null)
        {
            Boss_Gone_Event();
        }
    }

    public void BossDeath()
    {
        // Stopping all coroutines cancels a pending BossGone, so its toggle and Boss_Gone_Event
        // never run. Count is restarted because it was stopped too.
        StopAllCoroutines();
        StartCoroutine(Count());

        if (navEnemies[0].gameObject.activeInHierarchy)
        {
            navEnemies[0].gameObject.SetActive(false);
        }
        else
        {
            navEnemies[1].gameObject.SetActive(false);
        }
        stopCounting = !stopCounting;

        if (Boss_Death != null)
        {
            Boss_Death();
        }
    }

    public void Button_Pause()
    {
        if (isPaused)
        {
            gameManager.Resume();
            Pause_UI.SetActive(false);
        } else
        {
            gameManager.Pause();
            Pause_UI.SetActive(true);
        }
        isPaused = !isPaused;
    }

    private void PlayerDeath()
    {
        gameManager.Pause();
        isPlayerDeath = isCount = true;
        // isPaused flips here and flips back in Button_Revive or Button_Restart, which keeps it in
        // step with the manager's Pause and Resume calls.
        isPaused = !isPaused;
    }

    public void Button_Revive()
    {
        isPlayerDeath = false;
        player.Player_Revive();
        gameManager.Resume();
        GameOver_UI.SetActive(false);
        isPaused = !isPaused;
        // Restores the countdown for the next death.
        deathDelay = startDeathDelay;
    }

    public void Button_Restart()
    {
        isPlayerDeath = false;
        gameManager.Resume();
        isPaused = !isPaused;
        gameManager.Restart();
    }

    public void Button_Home()
    {
        if (M_Audio.Instance != null)
        {
            M_Audio.Instance.TriggerLoading("Loading_Menu");
        }
    }

    /// <summary>
    /// Subscribed in Start to the game manager's End_Game_Event. The reward text depends on whether
    /// a boss death set p_dragonUnlocked.
    /// </summary>
    public void EndGame()
    {
        End_UI.SetActive(true);
        if (player.p_dragonUnlocked)
        {
            EndReward.text = "* new foods unlocked!\n* new dragon unlocked!";
        } else
        {
            EndReward.text = "* new foods unlocked!";
        }

        EndHighScore.text = player.p_currentScore.ToString();

        gameManager.Pause();
    }

    public void SoundClick()
    {
        if (M_Audio.Instance != null)
        {
            M_Audio.Instance.PlayEffect("Click");
        }
    }
}

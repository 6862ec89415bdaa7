using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Game manager of a scene: the level it plays, the levels' info and the dragons in menu order. It
/// announces the end of the game, saves its rewards and pauses, resumes or restarts the level.
/// </summary>
public class M_Game : MonoBehaviour
{
    //Parameter
    public static M_Game Instance;

    [Header("Level")]
    [Tooltip("Index into info of the level this scene plays")]
    public int currentLevel;
    public LevelInfo[] info;
    [Tooltip("Navigator units per second")]
    public float gameBaseSpeed;

    [Space]
    public SO_Dragon[] dragonStat;

    //Delegates
    public delegate void GameDelegate();
    public GameDelegate End_Game_Event;

    //Awake Called..
    private void Awake()
    {
        Instance = this;

        // The end and pause screens leave the game paused when they go Home.
        Time.timeScale = 1;
    }

    public void EndGame()
    {
        if (End_Game_Event != null)
        {
            End_Game_Event();
        }
    }

    /// <summary>
    /// Keeps the best score of the level, unlocks the next level and the level's foods, and its
    /// dragon when a boss was killed, then writes the save.
    /// </summary>
    public void Save(int _score, bool _dragonUnlocked)
    {
        Saves_Config_Player saveData = M_Player.Instance.saveData;
        LevelInfo level = info[currentLevel];

        if (_score > saveData.p_Score[currentLevel])
        {
            saveData.p_Score[currentLevel] = _score;
        }

        if (currentLevel + 1 < saveData.p_Level.Length)
        {
            saveData.p_Level[currentLevel + 1] = true;
        }

        for (int i = 0; i < level.unlockedFoodIdx.Length; i++)
        {
            saveData.p_Food[level.unlockedFoodIdx[i]] = true;
        }

        if (_dragonUnlocked)
        {
            saveData.p_Dragon[level.unlockedDragonIdx] = true;
        }

        M_Player.Instance.SaveData(saveData);
    }

    public void Pause()
    {
        Time.timeScale = 0;
    }

    public void Resume()
    {
        Time.timeScale = 1;
    }

    public void Restart()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}

/*
 * Sets up the main menu from the player's save data and switches between its panels. On Start it
 * takes the game and player singletons and walks three groups of index-aligned arrays. Levels get
 * locked or unlocked play buttons and a score, dragons get locked equip buttons or their max
 * health and energy, and foods get "Unknown" text or a visible image. The public button handlers
 * each show one panel or sub-panel. They pass play, stat and click-sound requests to the audio and
 * stat singletons when those exist.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Menu : MonoBehaviour
{
    M_Game gameManager;
    M_Player playerManager;

    [Header("Start Menu")]
    public GameObject StartMenu;
    public GameObject[] PlayButtons;
    public Text[] ScoreTexts;

    [Header("Collection Menu")]
    public GameObject CollectionMenu;
    public GameObject CollectionFood;
    public GameObject CollectionDragon;

    public GameObject CreditMenu;

    public Text[] StatsTexts;
    public Button[] equipButtons;

    public GameObject[] foods;
    public Image[] foodsImage;

    #region Built-in Methods

    void Start()
    {
        if (M_Game.Instance != null)
        {
            gameManager = M_Game.Instance;
        }

        if (M_Player.Instance != null)
        {
            playerManager = M_Player.Instance;
        }

        // PlayButtons, ScoreTexts, p_Level and p_Score are read with the same index, so button i
        // must belong to level i, and each of the other arrays needs at least as many entries as
        // PlayButtons.
        for(int i = 0; i < PlayButtons.Length; i++)
        {
            // A locked level has its button disabled and relabelled, but its score text below is
            // still filled in.
            if(playerManager.saveData.p_Level[i] == false)
            {
                Button playButton = PlayButtons[i].GetComponent<Button>();
                Text playText = PlayButtons[i].GetComponentInChildren<Text>();
                
                playButton.interactable = false;
                playText.text = "Locked";
            }

            ScoreTexts[i].text = playerManager.saveData.p_Score[i].ToString();
        }


        // StatsTexts sets the loop length, so equipButtons, p_Dragon and dragonStat need at least
        // as many entries; a locked dragon's StatsTexts entry is left as it was.
        for(int i = 0; i < StatsTexts.Length; i++)
        {
            if(playerManager.saveData.p_Dragon[i] == false)
            {
                equipButtons[i].interactable = false;
                Text equipText = equipButtons[i].GetComponentInChildren<Text>();
                equipText.text = "Locked";
            }
            else
            {
                // Initialize Dragon Stat UI
                string health = gameManager.dragonStat[i].d_MaxHealth.ToString();
                string energy = gameManager.dragonStat[i].d_MaxEnergy.ToString();

                // For example, max health 100 and max energy 50 give two lines, ":  100" and ":
                // 50".
                StatsTexts[i].text = ":  " + health + "\n:  " + energy;
            }    
        }


        for (int i = 0; i < foods.Length; i++)
        {
            if (playerManager.saveData.p_Food[i] == false)
            {
                Text foodText = foods[i].GetComponentInChildren<Text>();
                foodText.text = "Unknown";
            }
            else
            {
                // An unlocked food only turns its image on, and foodsImage must line up with foods
                // by index.
                foodsImage[i].enabled = true;
            }
        }
    }
    #endregion

    /// <summary>
    /// Each of the three panel handlers turns one panel on and the other two off, so afterward only
    /// one of StartMenu, CollectionMenu and CreditMenu is open.
    /// </summary>
    public void StartButton()
    {
        StartMenu.SetActive(true);
        CollectionMenu.SetActive(false);
        CreditMenu.SetActive(false);
    }

    public void CreditButton()
    {
        StartMenu.SetActive(false);
        CollectionMenu.SetActive(false);
        CreditMenu.SetActive(true);
    }

    public void CollectionButton()
    {
        StartMenu.SetActive(false);
        CollectionMenu.SetActive(true);
        CreditMenu.SetActive(false);
    }

    /// <summary>
    /// An index outside 0 to 2 matches no case and closes nothing.
    /// </summary>
    public void CloseButton(int _idx)
    {
        switch(_idx)
        {
            case 0: // Close Start Menu
                StartMenu.SetActive(false);
                break;

            case 1: // Close Collection Menu
                CollectionMenu.SetActive(false);
                break;

            case 2: // Close Credit Menu
                CreditMenu.SetActive(false);
                break;
        }

    }

    public void Play(int _lvl)
    {
        // For example, _lvl 2 builds "Loading_2"; if there is no audio instance, the request is
        // dropped.
        string loadingName = "Loading_" + _lvl.ToString();

        if (M_Audio.Instance != null)
        {
            M_Audio.Instance.TriggerLoading(loadingName);
        }
    }

    /// <summary>
    /// An index other than 0 or 1 leaves both sub-panels as they were.
    /// </summary>
    public void ChooseCollection(int _idx)
    {
        switch(_idx)
        {
            case 0: // Food Index
                CollectionFood.SetActive(true);
                CollectionDragon.SetActive(false);
                break;

            case 1: // Dragon Index
                CollectionFood.SetActive(false);
                CollectionDragon.SetActive(true);
                break;
        }
    }


    //  NOTE----------------------------------------------------------------
    //  Uses index from here to trace the dragonStat from M_Game
    public void ChangeStat(int _idx)
    {
        // If there is no M_Stat instance, the index is ignored.
        if(M_Stat.Instance != null)
        {
            M_Stat.Instance.ChangeStat(_idx);
        }
    }

    public void SoundClick()
    {
        if(M_Audio.Instance != null)
        {
            M_Audio.Instance.PlayEffect("Click");
        }
    }
}

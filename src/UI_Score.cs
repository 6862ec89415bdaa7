/*
 * Shows the player's current score each time the player raises its score event, and fires the
 * "New_Score" animator trigger. Start caches the current level's name for the PlayerPrefs lookup.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Score : MonoBehaviour
{
    M_Game gameManager;
    Dragon_Player player;

    int _lvl;

    string _tag;

    public Text scoreText;

    public Animator anim;

    // Start is called before the first frame update
    void Start()
    {
        if (M_Game.Instance != null)
        {
            gameManager = M_Game.Instance;
        }

        if(Dragon_Player.Instance != null)
        {
            player = Dragon_Player.Instance;
        }

        // The handler is attached in Start, so score events raised before this point are not
        // shown.
        player.Player_Score_Event += UpdateScore;

        _lvl = gameManager.currentLevel;
        _tag = gameManager.info[_lvl].levelName;
    }


    void UpdateScore()
    {
        scoreText.text = player.p_currentScore.ToString();

        int highscore = PlayerPrefs.GetInt(_tag, 0);

        anim.SetTrigger("New_Score");
    }
}

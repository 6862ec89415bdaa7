/*
 * Shows the player's health as hearts. On start and on each health event, the first
 * p_currentHealth images are enabled and the rest hidden. E.g. health 2 with four hearts shows
 * two, and health at or above the array length shows all of them.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Hearts : MonoBehaviour
{
    private int health;
    public Image[] hearts;
    public Sprite fullHearts;
    public Sprite emptyHearts;
    private Dragon_Player player;

    void Start()
    {
        if (Dragon_Player.Instance != null)
        {
            player = Dragon_Player.Instance;
        }
        health = player.p_currentHealth;
        player.Player_Health_Event += HeartUpdate;
        HeartUpdate();
    }

    void HeartUpdate()
    {
        health = player.p_currentHealth;
        var length = hearts.Length;

        for (int i = 0; i < length; i++)
        {
            if (i < health)
            {
                hearts[i].enabled = true;
            } else
            {
                hearts[i].enabled = false;
            }
        }
    }
}

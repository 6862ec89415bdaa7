/*
 * Binds a slider to the player's energy. On start it sets the range from the current energy up to
 * p_maxEnergy, then updates the value on each player energy event.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Energy : MonoBehaviour
{
    private float maxEnergy;
    private Dragon_Player player;

    public Slider energyBar;

    void Start()
    {
        if (Dragon_Player.Instance != null)
        {
            player = Dragon_Player.Instance;
        }
        maxEnergy = player.p_maxEnergy;

        // The starting energy becomes the slider's minimum, so lower values show as an empty bar.
        energyBar.value = energyBar.minValue = player.p_currentEnergy;
        energyBar.maxValue = maxEnergy;
        player.Player_Energy_Event += EnergyUpdate;
    }

    void EnergyUpdate()
    {
        energyBar.value = player.p_currentEnergy;
    }
}

/*
 * Persistent holder of the selected dragon stats. It keeps one instance across scenes and destroys
 * extra copies. ChangeStat selects the SO_Dragon that Dragon_Player reads in Awake.
 */
using UnityEngine;

public class M_Stat : MonoBehaviour
{
    //Parameter
    public SO_Dragon[] playerStat;
    public SO_Dragon currentStat;

    public static M_Stat Instance;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        if (FindObjectsOfType(GetType()).Length > 1)
        {
            gameObject.SetActive(false);
            Destroy(gameObject);
        }
    }

    public void ChangeStat(int _idx)
    {
        currentStat = playerStat[_idx];
    }
}

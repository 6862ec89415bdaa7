/*
 * Counts each Boss_Event from the gameplay UI. Four seconds later it activates Boss1 on the first
 * event and Boss2 on the second, and later events activate nothing.
 */
using UnityEngine;
using System.Collections;

public class Spawner_Boss : MonoBehaviour
{
    private UI_Gameplay uiGamePlay;

    public GameObject Boss1, Boss2;

    private int bossIdx;
    void Start()
    {
        if (UI_Gameplay.Instance != null)
        {
            uiGamePlay = UI_Gameplay.Instance;
        }
        uiGamePlay.Boss_Event += BossSpawn;
    }

    void BossSpawn()
    {
        // Incremented before the delay, so the count says which boss this event is for.
        bossIdx++;
        StartCoroutine(DelayedSpawn());
    }

    IEnumerator DelayedSpawn()
    {
        yield return new WaitForSeconds(4f);
        switch (bossIdx)
        {
            case 1:
                Boss1.SetActive(true);
                break;
            case 2:
                Boss2.SetActive(true);
                break;
        }
    }
}

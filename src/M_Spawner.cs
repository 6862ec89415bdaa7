/*
 * Turns on one random obstacle pattern per cycle while isSpawn is true. After breakTime seconds it
 * turns every pattern off and picks a new whole-number break of 1 to 4 seconds. The boss,
 * boss-gone, boss-death and end-game UI events each toggle isSpawn, so its value depends on how
 * many of these events have fired. Tag getters return null for indices past the end of their
 * arrays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class M_Spawner : MonoBehaviour
{
    public static M_Spawner Instance;

    //Parameter
    public float breakTime;
    public GameObject[] patterns;
    public bool isSpawn;
    public string[] foodTags;
    public string[] obsTags;

    //Local Parameter
    private UI_Gameplay uiGamePlay;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        if (UI_Gameplay.Instance != null)
        {
            uiGamePlay = UI_Gameplay.Instance;
        }

        uiGamePlay.Boss_Event += Event;
        uiGamePlay.Boss_Gone_Event += Event;
        uiGamePlay.Boss_Death += Event;
        uiGamePlay.End_Game += Event;

        StartCoroutine(LoopObstacle());
    }

    private void Event()
    {
        isSpawn = !isSpawn;
    }

    IEnumerator LoopObstacle()
    {
        while (enabled)
        {
            // The integer form excludes the upper bound, so the result runs from 0 to
            // patterns.Length - 1.
            int rand = Random.Range(0, patterns.Length);

            if (isSpawn)
            {
                patterns[rand].SetActive(true);
            }
            yield return new WaitForSeconds(breakTime);

            // Every pattern is switched off, including when none was turned on during this cycle.
            for (int i = 0; i < patterns.Length; i++)
            {
                patterns[i].SetActive(false);
            }

            float _random = Random.Range(1f, 4f);
            // Rounding down gives 1, 2 or 3, and 4 only if the float range returns its inclusive
            // maximum exactly.
            breakTime = Mathf.Floor(_random);
        }
    }

    public string GetFoodTag(int _idx)
    {
        if (_idx < foodTags.Length)
        {
            return foodTags[_idx];
        }

        return null;
    }

    public string GetObsTag(int _idx)
    {
        if (_idx < obsTags.Length)
        {
            return obsTags[_idx];
        }

        return null;
    }
}

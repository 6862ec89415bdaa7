/*
 * Spawn point that, from each enable, spawns one pooled object every delayTime seconds until
 * disabled. It picks food or an obstacle with even odds and takes a random tag from the spawner
 * manager's lists.
 */
using UnityEngine;
using System.Collections;

public class Spawner_Object : MonoBehaviour
{
    public float delayTime;
    private M_PoolObject manager_pool;
    private M_Spawner spawner_manager;

    void OnEnable()
    {
        if (M_PoolObject.Instance != null)
        {
            manager_pool = M_PoolObject.Instance;
        }

        if (M_Spawner.Instance != null)
        {
            spawner_manager = M_Spawner.Instance;
        }
        StartCoroutine(Delay(delayTime));
    }

    void Spawn()
    {
        var Rand = Random.Range(0, 100);
        // Random.Range(0, 100) gives 0 to 99, fifty even and fifty odd, so food (0) and obstacle
        // (1) are equally likely.
        int mod = Rand % 2;

        var randFood = Random.Range(0, spawner_manager.foodTags.Length);
        var randObs = Random.Range(0, spawner_manager.obsTags.Length);

        string tag = null;
        switch (mod)
        {
            case 0:
                tag = spawner_manager.GetFoodTag(randFood);

                break;
            case 1:
                tag = spawner_manager.GetObsTag(randObs);
                break;
        }
        manager_pool.SpawnFromPool(tag, transform.position, Quaternion.identity);
    }

    IEnumerator Delay(float _waitTime)
    {
        while (enabled)
        {
            // The wait comes first, so nothing spawns on the enable frame itself.
            yield return new WaitForSeconds(_waitTime);
            Spawn();
        }
    }
}

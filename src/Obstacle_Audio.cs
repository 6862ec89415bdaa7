/*
 * After lifeTime seconds from each enable, moves the object onto the pool manager's transform and
 * deactivates it. If no pool manager instance exists, it stays active.
 */
using UnityEngine;
using System.Collections;

public class Obstacle_Audio : MonoBehaviour
{
    public float lifeTime;

    void OnEnable()
    {
        StartCoroutine(BackToPool());
    }

    IEnumerator BackToPool()
    {
        yield return new WaitForSeconds(lifeTime);
        if (M_PoolObject.Instance != null)
        {
            transform.position = M_PoolObject.Instance.transform.position;
            transform.rotation = M_PoolObject.Instance.transform.rotation;
            gameObject.SetActive(false);
        }
    }
}

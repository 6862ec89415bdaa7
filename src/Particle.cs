/*
 * Returns a pooled effect after duration seconds from each enable. It snaps the effect to the pool
 * manager's position, resets its rotation and deactivates it, using the manager cached on enable.
 */
using UnityEngine;
using System.Collections;

public class Particle : MonoBehaviour
{
    public float duration;
    private M_PoolObject poolManager;
    void OnEnable()
    {
        if (M_PoolObject.Instance != null)
        {
            poolManager = M_PoolObject.Instance;
        }
        StartCoroutine(BackToPool(duration));
    }

    IEnumerator BackToPool(float _waitTime)
    {
        yield return new WaitForSeconds(_waitTime);
        transform.position = poolManager.transform.position;
        transform.rotation = Quaternion.identity;
        gameObject.SetActive(false);
    }
}

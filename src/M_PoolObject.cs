/*
 * Object pool keyed by tag. Awake creates size inactive copies of each Pool's prefab under this
 * transform and queues them. SpawnFromPool takes the object at the front, activates and places it,
 * then puts it at the back. Objects are therefore handed out in rotation, and callers return one
 * to the pool just by deactivating it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Pool
{
    //Local Parameter
    public string tag;
    public GameObject prefab;
    public int size;
}

public class M_PoolObject : MonoBehaviour
{
    //Parameter
    public static M_PoolObject Instance;
    public List<Pool> pools;
    public Dictionary<string, Queue<GameObject>> poolDictionary;

    //Awake Called..
    private void Awake()
    {
        Instance = this;
        poolDictionary = new Dictionary<string, Queue<GameObject>>();

        foreach (Pool pool in pools)
        {
            Queue<GameObject> objPool = new Queue<GameObject>();
            for (int i = 0; i < pool.size; i++)
            {
                GameObject obj = Instantiate(pool.prefab, transform);
                obj.SetActive(false);
                objPool.Enqueue(obj);
            }
            // Dictionary.Add throws on a duplicate key, so every tag must be unique.
            poolDictionary.Add(pool.tag, objPool);
        }
    }

    public GameObject SpawnFromPool(string tag, Vector3 pos, Quaternion rot)
    {
        // An unknown tag throws KeyNotFoundException, and a pool of size 0 has an empty queue, so
        // Dequeue throws.
        GameObject obj = poolDictionary[tag].Dequeue();

        if (!obj.activeInHierarchy)
        {
            obj.SetActive(true);
            obj.transform.position = pos;
            obj.transform.rotation = rot;
            poolDictionary[tag].Enqueue(obj);
        }
        else
        {
            // If the front object is still active, the next one in line is forced active, reused
            // and returned.
            poolDictionary[tag].Enqueue(obj);
            obj = reCall(tag, pos, rot);
        }

        return obj;
    }

    /// <summary>
    /// Takes the next object whether or not it is active. With queue [A active, B] it activates B
    /// and leaves the queue as [A, B]. In a pool of one, the same active object is moved and
    /// returned.
    /// </summary>
    GameObject reCall(string tag, Vector3 pos, Quaternion rot)
    {
        GameObject obj = poolDictionary[tag].Dequeue();

        obj.SetActive(true);
        obj.transform.position = pos;
        obj.transform.rotation = rot;
        poolDictionary[tag].Enqueue(obj);

        return obj;
    }
}

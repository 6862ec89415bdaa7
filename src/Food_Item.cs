/*
 * Pooled food pickup. It moves through its Movement_Obj every physics step and deactivates itself
 * after movement_obj.lifeTime seconds. On touching a collider on targetLayer, it spawns the
 * "Food_Audio" pooled object, applies its SO_Food effect index to the player and deactivates
 * itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Food_Item : MonoBehaviour
{
    //Parameter
    public Movement_Obj movement_obj;
    public SO_Food stat;
    public int targetLayer;

    //Local Parameter
    private Dragon_Player player;

    //Start Called..
    private void Start()
    {
        if (player == null && Dragon_Player.Instance != null)
        {
            player = Dragon_Player.Instance;
        }

        // On the first activation both OnEnable and Start run, so two lifetime timers start; each
        // one ends only by deactivating the object.
        StartCoroutine(BackToPool(movement_obj.lifeTime));
    }

    //OnEnable Called..
    private void OnEnable()
    {
        if (player == null && Dragon_Player.Instance != null)
        {
            player = Dragon_Player.Instance;
        }

        StartCoroutine(BackToPool(movement_obj.lifeTime));
    }

    //FixedUpdate Called..
    private void FixedUpdate()
    {
        movement_obj.Movement();
    }

    //Trigger In
    private void OnTriggerEnter2D(Collider2D col)
    {
        int layer = col.gameObject.layer;

        if (layer == targetLayer)
        {
            M_PoolObject.Instance.SpawnFromPool("Food_Audio", transform.position, Quaternion.identity);
            player.Player_Food_Effect(stat.f_IndexStatus);
            // Cancels the lifetime timer so that it cannot deactivate the object during a later
            // reuse from the pool.
            StopAllCoroutines();
            // A zero wait defers the deactivation by one frame instead of disabling the object
            // inside the trigger callback.
            StartCoroutine(BackToPool(0));
        }
    }

    //Call To Pool
    IEnumerator BackToPool(float _waitTime)
    {
        yield return new WaitForSeconds(_waitTime);
        gameObject.SetActive(false);
    }
}

/*
 * Enemy projectile that moves every physics step through its Movement_Obj and returns itself to
 * the pool. Hitting the player layer calls the player's health handler. Hitting the breath layer
 * spawns a sound object, optionally a random drop, and awards destroyedPoints. A projectile that
 * lives out movement_obj.lifeTime untouched awards freePoints instead.
 */
using UnityEngine;
using System.Collections;

public class Projectile_Enemy : MonoBehaviour
{
    public Movement_Obj movement_obj;

    public int targetLayer, breathLayer;
    private M_PoolObject poolManager;
    private Dragon_Player player;

    public int freePoints, destroyedPoints;

    public bool hasDrop;
    public string[] dropTags;

    void OnEnable()
    {
        if (Dragon_Player.Instance != null)
        {
            player = Dragon_Player.Instance;
        }

        if (M_PoolObject.Instance != null)
        {
            poolManager = M_PoolObject.Instance;
        }
        // The lifetime timer is the only path that awards freePoints; a collision stops it and
        // requeues with _wasCollided true.
        StartCoroutine(BackToPool(movement_obj.lifeTime, false));
    }

    void FixedUpdate()
    {
        movement_obj.Movement();
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        var layer = col.gameObject.layer;

        if (layer == targetLayer) {
            player.Player_Health();
            StopAllCoroutines();
            StartCoroutine(BackToPool(0f, true));
        }
        
        if (layer == breathLayer) {

            poolManager.SpawnFromPool("Obstacle_Audio", transform.position, Quaternion.identity);

            if (hasDrop)
            {
                // dropTags must hold at least one tag when hasDrop is set, since index 0 is still
                // read from an empty array.
                int rand = Random.Range(0, dropTags.Length);
                poolManager.SpawnFromPool(dropTags[rand], transform.position, Quaternion.identity);
            }

            player.Player_Score(destroyedPoints);
            StopAllCoroutines();
            StartCoroutine(BackToPool(0f, true));
        }
    }

    IEnumerator BackToPool(float _waitTime, bool _wasCollided)
    {
        yield return new WaitForSeconds(_waitTime);
        if (!_wasCollided)
        {
            player.Player_Score(freePoints);
        }
        
        transform.position = poolManager.transform.position;
        transform.rotation = Quaternion.identity;
        gameObject.SetActive(false);
    }
}
